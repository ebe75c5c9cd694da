/*
 * Checks how CompletionSignal's two outcomes behave and spread. Complete is idempotent: a second
 * call neither raises Completed again nor changes state, and Wait succeeds afterwards. Cancel
 * reaches every descendant, including children created later, but never releases Wait. Cancelling
 * a child does not reach its parent. A timed Wait returns false until another thread completes the
 * signal.
 */
using System.Threading;
using App.Holders;
using Xunit;

namespace Tests.Holders
{
    public class CompletionSignalTests
    {
        [Fact]
        public void CompleteSetsOnceAndRaisesCompletedOnce()
        {
            var signal = new CompletionSignal();
            int raised = 0;
            var done = new ManualResetEventSlim();
            signal.Completed += s => { Interlocked.Increment(ref raised); done.Set(); };

            signal.Complete();
            signal.Complete();

            Assert.True(signal.IsCompleted);
            Assert.True(signal.Wait(0));
            Assert.True(done.Wait(5000));
            // Completed may be raised asynchronously, as the wait on done allows, so the pause
            // gives a stray second raise time to land before the count is checked.
            Thread.Sleep(100);
            Assert.Equal(1, raised);
        }

        [Fact]
        public void CancelReachesEveryChildButReleasesNoWaiter()
        {
            var parent = new CompletionSignal();
            var child = parent.CreateChild();
            var grandchild = child.CreateChild();

            parent.Cancel();

            Assert.True(child.IsCancelled);
            Assert.True(grandchild.IsCancelled);
            Assert.False(parent.Wait(0));
            Assert.True(parent.CreateChild().IsCancelled);
        }

        [Fact]
        public void ChildCancelLeavesParentRunning()
        {
            var parent = new CompletionSignal();
            parent.CreateChild().Cancel();

            Assert.False(parent.IsCancelled);
            Assert.False(parent.CreateChild().IsCancelled);
        }

        [Fact]
        public void TimedWaitTimesOutUntilCompletedElsewhere()
        {
            var signal = new CompletionSignal();
            Assert.False(signal.Wait(50));

            new Thread(() => { Thread.Sleep(50); signal.Complete(); }).Start();

            Assert.True(signal.Wait(5000));
        }
    }
}
