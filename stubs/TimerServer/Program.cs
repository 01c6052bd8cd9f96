// Stands in for the race-timing server and its login server: starts TimerServer on the prefix
// given as the argument (default http://127.0.0.1:8080/) until Enter is pressed.
using System;

namespace TimerServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";
            using (TimerServer server = new TimerServer(prefix))
            {
                server.Start();
                Console.WriteLine("Stand-in timing server on " + prefix + " (Enter stops it)");
                Console.ReadLine();
            }
        }
    }
}
