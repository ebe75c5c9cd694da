/*
 * Blocks callers while the gate is open and lets them through once it is closed. Setting IsOpen to
 * true resets the manual-reset event, and setting it to false signals it, which wakes every
 * waiter. The WaitIfOpen overloads check the flag first and return true at once when the gate is
 * closed.
 */
using System;
using System.Threading;

namespace App.Holders
{
    class OpenGate
    {
        private object lockObject = new object();

        private bool enabled = false;
        private ManualResetEvent internalEvent = new ManualResetEvent(false);

        public bool IsOpen
        {
            get
            {
                lock (lockObject)
                {
                    return enabled;
                }
            }
            // The event starts unsignaled while enabled starts false. Because of that, Wait blocks
            // until IsOpen has been set to false at least once.
            set
            {
                lock (lockObject)
                {
                    enabled = value;
                    if (enabled)
                    {
                        internalEvent.Reset();
                    }
                    else
                    {
                        internalEvent.Set();
                    }
                }
            }
        }

        public void Wait()
        {
            internalEvent.WaitOne();
        }

        public bool Wait(int millisecondsTimeout)
        {
            return internalEvent.WaitOne(millisecondsTimeout);
        }

        public bool Wait(TimeSpan timeout)
        {
            return internalEvent.WaitOne(timeout);
        }

        public void WaitIfOpen()
        {
            if (IsOpen)
            {
                Wait();
            }
        }

        /// <summary>
        /// Returns false only when the gate was open and the timeout ran out before it closed.
        /// </summary>
        public bool WaitIfOpen(int millisecondsTimeout)
        {
            if (IsOpen)
            {
                return Wait(millisecondsTimeout);
            }
            return true;
        }

        public bool WaitIfOpen(TimeSpan timeout)
        {
            if (IsOpen)
            {
                return Wait(timeout);
            }
            return true;
        }
    }
}
