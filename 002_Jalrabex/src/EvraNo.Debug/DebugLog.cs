/*
 * Writes debug text to the console, tagged [user] or [internal] by the method called.
 */
using System;

namespace EvraNo.Debug
{
    public static class DebugLog
    {
        public static void AddStringUser(string text)
        {
            Console.WriteLine("[user] " + text);
        }

        public static void AddStringInternal(string text)
        {
            Console.WriteLine("[internal] " + text);
        }
    }
}
