/*
 * Converts between DateTime and whole seconds counted from the Unix epoch in UTC, and between byte
 * arrays and Base64 text.
 */
using System;

namespace PelbeLor.Library
{
    public static class Utility
    {
        private static readonly DateTime m_kUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime ConvertFromUnixTimestamp(int timestamp)
        {
            return m_kUnixEpoch.AddSeconds(timestamp);
        }

        public static int ConvertToUnixTimestamp(DateTime date)
        {
            // The UTC difference is floored, so 1.9 s after the epoch gives 1 and 0.5 s before it
            // gives -1.
            return (int)Math.Floor((date.ToUniversalTime() - m_kUnixEpoch).TotalSeconds);
        }

        public static string BytesToBase64String(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        public static byte[] Base64StringToBytes(string base64)
        {
            return Convert.FromBase64String(base64);
        }
    }
}
