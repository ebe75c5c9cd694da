/*
 * Writes each message as one line to the System.Diagnostics.Trace listeners.
 */
using System.Diagnostics;

namespace App.Holders
{
    internal static class DiagnosticLog
    {
        public static void Write(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
