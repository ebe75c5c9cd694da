/*
 * Event data for a transfer: the bytes done so far and the expected total. Both are fixed at
 * construction, so each event holds one consistent snapshot.
 */
using System;

namespace App.Holders
{
    internal class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(long bytesDone, long totalBytes)
        {
            BytesDone = bytesDone;
            TotalBytes = totalBytes;
        }

        public long BytesDone { get; private set; }

        /// <summary>
        /// -1 when the server sends no length.
        /// </summary>
        public long TotalBytes { get; private set; }
    }
}
