/*
 * Runs routines on a player loop that is reset before each test and advanced one frame at a time.
 * The tests cover update routines, stopping, waits on nested routines and promises, frame counts,
 * and routines tied to an object that gets destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Promises;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit never runs tests of the same collection in parallel, so two tests never advance the shared
/// static player loop at once.
/// </summary>
[Collection("PlayerLoop")]
public class RoutineTests
{
    public RoutineTests()
    {
        PlayerLoop.Reset();
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame();
        }
    }

    /// <summary>
    /// Yields null once for each frame asked for and then records its name, so with 0 frames it
    /// logs on its first step.
    /// </summary>
    private static IEnumerator Log(List<string> log, string name, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        log.Add(name);
    }

    [Fact]
    public void AStoppedRoutineEndsWithoutFinishing()
    {
        int updates = 0;
        var events = new List<string>();
        Routine routine = Routine.Update(() => updates++);
        routine.OnFinishedEvent += () => events.Add("finished");
        routine.OnEndedEvent += () => events.Add("ended");
        Frames(2);
        // The action runs once when the routine starts and once per frame after that, so two
        // frames give 3.
        Assert.Equal(3, updates);

        routine.Stop();
        Frames(2);
        Assert.Equal(3, updates);
        Assert.True(routine.Stopped && routine.Ended && !routine.Running);
        // Handlers added after the end still run for the ended event but not for the finished one,
        // since a stopped routine never finishes.
        routine.OnFinishedEvent += () => events.Add("finished late");
        routine.OnEndedEvent += () => events.Add("ended late");
        Assert.Equal(new[] { "ended", "ended late" }, events);
    }

    [Fact]
    public void ACoroutineWaitsForYieldedRoutinesAndPromises()
    {
        var log = new List<string>();
        var promise = new Promise();
        IEnumerator Outer()
        {
            yield return Routine.Start(Log(log, "inner", 2));
            // The group accepts a null entry and waits until both of its routines are done.
            yield return new WaitForRoutines(new[] { Routine.Start(Log(log, "a", 1)), null, Routine.Start(Log(log, "b", 3)) });
            yield return promise;
            log.Add("outer");
        }
        Routine outer = Routine.Start(Outer());
        Frames(6);
        Assert.Equal(new[] { "inner", "a", "b" }, log);
        Assert.True(outer.Running);

        promise.Resolve();
        Frames(1);
        Assert.Equal("outer", log[3]);
        Assert.True(outer.Ended && !outer.Stopped);
    }

    [Fact]
    public void RoutinesChainThroughPromisesAndFrameWaits()
    {
        var log = new List<string>();
        Promise.Routine(Log(log, "first", 1)).Then(() => Promise.Routine(Log(log, "second", 1))).Then(() => log.Add("done"));
        Routine.WaitForNumberOfFrames(3, () => log.Add("frames"));
        Frames(2);
        Assert.Equal(new[] { "first", "second", "done" }, log);
        Frames(1);
        Assert.Equal("frames", log[3]);

        var owner = new GameObject("owner");
        int ticks = 0;
        Routine owned = Routine.Update(owner, () => ticks++);
        // Destroying the owner stops its routine, so only the call made at start is counted.
        Object.DestroyImmediate(owner);
        Frames(2);
        Assert.True(owned.Stopped);
        Assert.Equal(1, ticks);
    }
}
