/*
 * Event data for a fetched stream. One constructor records a success flag and the other an
 * exception, and each leaves the property it does not set at its default.
 */
using System;
using System.IO;

namespace App.Holders
{
    internal class FetchResult : EventArgs
    {
        public FetchResult(Stream stream, bool success)
        {
            Stream = stream;
            Success = success;
        }

        /// <summary>
        /// Success keeps its default of false on this path.
        /// </summary>
        public FetchResult(Stream stream, Exception error)
        {
            Stream = stream;
            Error = error;
        }

        public Stream Stream { get; private set; }

        public bool Success { get; private set; }

        public Exception Error { get; private set; }
    }
}
