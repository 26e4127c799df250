/*
 * Writes trace messages to the console, either only when a condition holds or with composite
 * formatting arguments.
 */
using System;

namespace PCSpeedUp.Misc
{
    public class Trace
    {
        public static void WriteLineIf(bool condition, string message)
        {
            if (condition)
            {
                Console.WriteLine(message);
            }
        }

        public static void WriteLine(string line, params object[] args)
        {
            Console.WriteLine(line, args);
        }
    }
}
