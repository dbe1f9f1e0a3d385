using System;

namespace Example
{
    // The host: plays Unity's part for the game's scripts.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Host started.");
            return 0;
        }
    }
}
