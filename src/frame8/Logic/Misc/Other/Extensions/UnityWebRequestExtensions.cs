/*
 * Reads the Content-Length response header of a UnityWebRequest as a long, giving -1 when the
 * header is absent or its text does not parse as an integer.
 */
using UnityEngine.Networking;

namespace frame8.Logic.Misc.Other.Extensions
{
    public static class UnityWebRequestExtensions
    {
        /// <summary>
        /// Returns -1 if no content Length was set
        /// </summary>
        public static long GetContentLengthFromHeader(this UnityWebRequest www)
        {
            string originalDataLength = www.GetResponseHeader("Content-Length");
            long newDataLength;
            // The null check skips parsing when the response carries no such header.
            if (originalDataLength != null && long.TryParse(originalDataLength, out newDataLength))
                return newDataLength;
            return -1;
        }
    }
}
