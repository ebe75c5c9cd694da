/*
 * Tracks cancellation and one-time completion for a tree of signals. Cancel marks a signal and,
 * recursively, every child made by CreateChild; children share the parent's lock, so the whole
 * tree is guarded by one monitor. Complete releases all Wait callers through a manual-reset event
 * and raises Completed on a separate background thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace App.Holders
{
    class CompletionSignal
    {
        private object lockObject = new object();

        private bool isCancelled = false;
        private ManualResetEvent internalEvent = new ManualResetEvent(false);

        private bool completed = false;
        private List<CompletionSignal> children = new List<CompletionSignal>();

        public bool IsCancelled
        {
            get { return isCancelled; }
        }

        /// <summary>
        /// Cancellation flows downward only, so a child's Cancel leaves its parent untouched. The
        /// recursive calls take the same lock again, which works because monitors are re-entrant
        /// for the owning thread.
        /// </summary>
        public void Cancel()
        {
            lock (lockObject)
            {
                isCancelled = true;
                for (int index = 0; index < children.Count; index++)
                {
                    children[index].Cancel();
                }
            }
        }

        public bool IsCompleted
        {
            get
            {
                lock (lockObject)
                {
                    return completed;
                }
            }
        }

        /// <summary>
        /// Only the first call takes effect, so waiters are released and Completed fires at most
        /// once. Completing a parent does not complete its children.
        /// </summary>
        public void Complete()
        {
            lock (lockObject)
            {
                if (!completed)
                {
                    completed = true;
                    internalEvent.Set();
                    OnCompletedInBackground();
                }
            }
        }

        public void Wait()
        {
            internalEvent.WaitOne();
        }

        public bool Wait(int millisecondsTimeout)
        {
            return internalEvent.WaitOne(millisecondsTimeout, true);
        }

        public bool Wait(TimeSpan timeout)
        {
            return internalEvent.WaitOne(timeout, true);
        }

        public CompletionSignal CreateChild()
        {
            lock (lockObject)
            {
                CompletionSignal child = new CompletionSignal();
                // Sharing the lock makes a child's Cancel and Complete serialize with the
                // parent's. The child also starts out cancelled if the parent already is.
                child.lockObject = lockObject;
                child.isCancelled = isCancelled;
                children.Add(child);
                return child;
            }
        }

        public event Action<CompletionSignal> Completed;

        private void OnCompleted()
        {
            Action<CompletionSignal> handler = Completed;
            if (handler != null)
            {
                handler(this);
            }
        }

        /// <summary>
        /// Handlers run on their own thread, so a slow subscriber cannot hold up the caller of
        /// Complete while it holds the lock.
        /// </summary>
        private void OnCompletedInBackground()
        {
            var thread = new Thread(OnCompleted);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
