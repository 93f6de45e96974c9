using System.Linq;
using Xunit;

/// <summary>
/// J29: the debug build's command harness: the right arrow executes, the left arrow reverts, and
/// space makes each step run on to the end.
/// </summary>
public class CommandTesterTests : JobTestBase
{
    [Fact]
    public void J29TheCommandTesterExecutesAndRevertsItsQueuedCommands()
    {
        Boot(debug: true);
        host.RunFrames(2);
        host.Execute("key RightArrow");
        Assert.True(Logged("Finished Execute"));
        Assert.Contains("EXECUTE: Log 7", log);
        Assert.DoesNotContain("EXECUTE: Log 11", log);
        host.Execute("key LeftArrow");
        Assert.True(Logged("Finished Revert"));
        Assert.Equal("REVERT: Log 1", log.Last(l => l.StartsWith("REVERT")));

        host.Execute("key Space");
        host.Execute("key RightArrow");
        Assert.True(Logged("EXECUTE: Log 77"));
    }
}
