using System;

namespace UWPUnityUtilities
{
    public class PackageManager
    {
        /// <returns>
        /// Just returns 1.0.0.0.
        /// </returns>
        public static string GetAppVersion()
        {
            Console.WriteLine("Fake GetAppVersion()");
            return "1.0.0.0";
        }
        /// <returns>
        /// Just returns Unknown.
        /// </returns>
        public static string GetPackageName()
        {
            Console.WriteLine("Fake GetPackageName()");
            return "Unknown";
        }
        public static void RateUs()
        {
            Console.WriteLine("Fake RateUs()");
        }
        public static void ContactUs(string email, string subject, string body)
        {
            Console.WriteLine("Fake ContactUs()");
        }
    }
}
