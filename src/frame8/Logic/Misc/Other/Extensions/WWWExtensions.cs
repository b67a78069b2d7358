/*
 * Reads the Content-Length entry of a WWW response header dictionary as a long, giving -1 when the
 * key is missing or its value does not parse, for example "abc".
 */
using UnityEngine;

namespace frame8.Logic.Misc.Other.Extensions
{
    public static class WWWExtensions
    {
        /// <summary>
        /// Returns -1 if no content Length was set
        /// </summary>
        public static long GetContentLengthFromHeader(this WWW www)
        {
            string originalDataLength;
            long newDataLength;
            if (www.responseHeaders.TryGetValue("Content-Length", out originalDataLength) && long.TryParse(originalDataLength, out newDataLength))
                return newDataLength;
            return -1;
        }
    }
}
