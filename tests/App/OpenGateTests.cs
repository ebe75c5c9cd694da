/*
 * Checks that OpenGate.WaitIfOpen blocks while IsOpen is true, times out with false, and releases
 * a blocked thread once IsOpen turns false; a new gate starts closed, so a zero wait succeeds.
 */
using System.Threading;
using App.Holders;
using Xunit;

namespace Tests.Holders
{
    public class OpenGateTests
    {
        [Fact]
        public void WaitIfOpenBlocksWhileOpenAndReturnsWhenClosed()
        {
            var gate = new OpenGate { IsOpen = true };
            Assert.False(gate.WaitIfOpen(50));

            var waiter = new Thread(() => gate.WaitIfOpen());
            waiter.Start();
            Assert.False(waiter.Join(100));

            gate.IsOpen = false;

            Assert.True(waiter.Join(5000));
        }

        [Fact]
        public void ClosedGateReturnsAtOnce()
        {
            var gate = new OpenGate();

            Assert.True(gate.WaitIfOpen(0));
        }
    }
}
