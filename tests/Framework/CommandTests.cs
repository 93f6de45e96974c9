/*
 * Checks the command framework with a recording command whose Execute and Revert add "+name" or
 * "-name" to a shared log and then call back. The log therefore shows the order in which a
 * CommandQueue or CommandController runs and undoes commands. Each test compares that log, and a
 * count of finished callbacks, with the expected sequence.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Commands;
using Xunit;

public class CommandTests
{
    /// <summary>
    /// Finishes synchronously: it logs and then calls the callback before returning, so every queue
    /// step completes inside the call that started it.
    /// </summary>
    private class Record : ICommand
    {
        private readonly List<string> log;
        private readonly string name;

        public Record(List<string> log, string name) { this.log = log; this.name = name; }
        public void Execute(Action callback) { log.Add("+" + name); callback(); }
        public void Revert(Action callback) { log.Add("-" + name); callback(); }
    }

    [Fact]
    public void AQueueExecutesInOrderRevertsLastFirstAndRunsAgainAfterRevert()
    {
        var log = new List<string>();
        var queue = new CommandQueue();
        foreach (string name in new[] { "a", "b", "c" }) queue.AddCommand(new Record(log, name));
        int done = 0;

        queue.Execute(() => done++);
        queue.Revert(() => done++);
        queue.Execute(() => done++);

        Assert.Equal(new[] { "+a", "+b", "+c", "-c", "-b", "-a", "+a", "+b", "+c" }, log);
        // One completion per queue call: three calls give three completions, though nine command
        // steps ran.
        Assert.Equal(3, done);
    }

    [Fact]
    public void TheControllerStepsOneCommandOrRunsToTheEndWithAutoMoveNext()
    {
        var log = new List<string>();
        var controller = new CommandController();
        var nested = new CommandQueue();
        nested.AddCommand(new Record(log, "n1"));
        nested.AddCommand(new Record(log, "n2"));
        controller.AddCommand(new Record(log, "a"));
        controller.AddCommand(nested);
        controller.AddCommand(new Record(log, "c"));
        int done = 0;

        controller.Execute(false, () => done++);
        Assert.Equal(new[] { "+a" }, log);
        controller.Execute(true, () => done++);
        Assert.Equal(new[] { "+a", "+n1", "+n2", "+c" }, log);
        Assert.False(controller.DidDoRevert);

        log.Clear();
        controller.Revert(false, () => done++);
        controller.Revert(false, () => done++);
        Assert.True(controller.DidDoRevert);
        controller.Execute(false, () => done++);
        // Each single-step revert undoes one top-level command: the first undoes c, the second the
        // whole nested queue (n2 then n1). The single-step execute after that redoes the nested
        // queue as one step.
        Assert.Equal(new[] { "-c", "-n2", "-n1", "+n1", "+n2" }, log);

        controller.ClearExecuteQueue();
        controller.Execute(true, () => done++);
        // After ClearExecuteQueue the run to the end adds nothing, so the log stays at five
        // entries. Its callback still counts, so six controller calls give six completions.
        Assert.Equal(6, done);
        Assert.Equal(5, log.Count);
    }
}
