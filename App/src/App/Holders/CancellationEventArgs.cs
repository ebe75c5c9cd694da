/*
 * Event data that carries no values beyond the base EventArgs.
 */
using System;

namespace App.Holders
{
    internal class CancellationEventArgs : EventArgs
    {
    }
}
