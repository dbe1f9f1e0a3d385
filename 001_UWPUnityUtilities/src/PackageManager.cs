/*
 * Gives fixed placeholder answers for app, package and device queries and provides actions that do
 * nothing. Each method writes a line naming itself to the console before it returns.
 */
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
            // Callers get the same version string every time, so any version comparison sees every
            // build as 1.0.0.0.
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
        /// <returns>
        /// Just returns Unknown.
        /// </returns>
        public static string GetAndroidOSModel()
        {
            Console.WriteLine("Fake GetAndroidOSModel()");
            return "Unknown";
        }
        /// <returns>
        /// Just returns Unknown.
        /// </returns>
        public static string GetAndroidOSVersion()
        {
            Console.WriteLine("Fake GetAndroidOSVersion()");
            return "Unknown";
        }
        /// <returns>
        /// Just returns Unknown.
        /// </returns>
        public static string GetDeviceSoftwareVersion()
        {
            Console.WriteLine("Fake GetDeviceSoftwareVersion()");
            return "Unknown";
        }
        /// <returns>
        /// Just returns Unknown.
        /// </returns>
        public static string GetCountry()
        {
            Console.WriteLine("Fake GetCountry()");
            return "Unknown";
        }
        /// <summary>
        /// Only writes a console line; nothing else happens.
        /// </summary>
        public static void RateUs()
        {
            Console.WriteLine("Fake RateUs()");
        }
        /// <summary>
        /// The email, subject and body arguments are never read. The call only writes a console
        /// line, so nothing is sent.
        /// </summary>
        public static void ContactUs(string email, string subject, string body)
        {
            Console.WriteLine("Fake ContactUs()");
        }
    }
}
