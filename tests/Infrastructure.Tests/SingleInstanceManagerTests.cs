/*
 * Two managers built with the same name: the first owns the instance, and the second forwards a
 * file path to it.
 */
using System;
using System.Threading;
using MelteRel.Infrastructure.Libraries.Helpers;
using Xunit;

public class SingleInstanceManagerTests
{
    [Fact]
    public void SecondInstanceForwardsItsFileToTheFirst()
    {
        // The GUID keeps runs apart, so no leftover instance can answer.
        string name = "Test" + Guid.NewGuid();
        SingleInstanceManager first = new SingleInstanceManager(name);
        ManualResetEvent received = new ManualResetEvent(false);
        first.InstanceMessageReceived += (s, e) => received.Set();

        SingleInstanceManager second = new SingleInstanceManager(name);

        Assert.True(first.IsFirstInstance);
        Assert.False(second.IsFirstInstance);
        Assert.True(second.FocusFirstInstance());
        second.SendInstanceMessage("/tmp/project.psx");
        // Delivery to the first instance is asynchronous, so the test waits for the event for up
        // to five seconds.
        Assert.True(received.WaitOne(5000));
        Assert.Equal(new[] { "/tmp/project.psx" }, first.GetPendingInstanceMessages());
    }
}
