/*
 * Checks the Promises library: chaining with Then and Catch, waiting on promises returned by
 * callbacks, Transform, All, Sequence, and the rule that a promise settles only once. Each test
 * resolves and rejects its promises by hand. The assertions right after those calls expect every
 * handler to have run inside them.
 */
using System;
using System.Collections.Generic;
using Promises;
using Xunit;

public class PromiseTests
{
    private static void Fail()
    {
        throw new InvalidOperationException("failed");
    }

    [Fact]
    public void ThenRunsInOrderAndARejectionSkipsToCatchAndPassesOn()
    {
        var log = new List<string>();
        var start = new Promise();
        IPromise chain = start.Then(() => log.Add("first")).Then(Fail).Then(() => log.Add("skipped"))
            .Catch(ex => log.Add(ex.Message));
        // This Catch handler returns nothing, yet the chain is expected to stay rejected: "still
        // rejected" is logged, not "after catch".
        chain.Then(() => log.Add("after catch"), ex => log.Add("still rejected"));
        // Nothing runs before start is resolved.
        Assert.Empty(log);

        start.Resolve();
        // First runs, then Fail throws. The next Then is skipped, Catch logs the message "failed",
        // and the rejection reaches the last handler.
        Assert.Equal(new[] { "first", "failed", "still rejected" }, log);
        Assert.Equal(PromiseState.Rejected, chain.CurState);
    }

    [Fact]
    public void ThenWaitsForThePromiseItsFunctionReturnsAndCarriesValues()
    {
        var inner = new Promise<int>();
        string result = null;
        var start = new Promise();
        start.Then(() => inner).Transform(v => "got " + v).Then(v => { result = v; });

        start.Resolve();
        // start is resolved, but the chain waits on inner, which is still pending.
        Assert.Null(result);
        inner.Resolve(7);
        Assert.Equal("got 7", result);

        Exception caught = null;
        // The rejection passes over a Then that has only a resolve handler and reaches Catch with
        // its exception type kept.
        Promise<bool>.Rejected(new TimeoutException()).Then(v => Promise.Resolved()).Catch(ex => caught = ex);
        Assert.IsType<TimeoutException>(caught);
    }

    [Fact]
    public void AllWaitsForEveryPromiseAndRejectsOnTheFirstRejection()
    {
        var a = new Promise();
        var b = new Promise();
        IPromise all = Promise.All(new IPromise[] { a, b });
        a.Resolve();
        Assert.Equal(PromiseState.Pending, all.CurState);
        b.Resolve();
        Assert.Equal(PromiseState.Resolved, all.CurState);

        // An empty list resolves at once.
        Assert.Equal(PromiseState.Resolved, Promise.All(new IPromise[0]).CurState);

        var c = new Promise();
        var d = new Promise();
        IPromise rejected = Promise.All(new IPromise[] { c, d });
        d.Reject(new Exception("d"));
        // All rejects as soon as d rejects, without waiting for c; rejecting c afterwards is
        // expected not to throw.
        Assert.Equal(PromiseState.Rejected, rejected.CurState);
        c.Reject(new Exception("c"));
    }

    [Fact]
    public void SequenceStartsEachStepAfterThePreviousOneAndStopsAtARejection()
    {
        var log = new List<string>();
        var first = new Promise();
        IPromise sequence = Promise.Sequence(new Func<IPromise>[]
        {
            () => { log.Add("1"); return first; },
            () => { log.Add("2"); return Promise.Rejected(new Exception("2")); },
            () => { log.Add("3"); return Promise.Resolved(); },
        });
        // Only the first step has started; the later steps wait for its promise.
        Assert.Equal(new[] { "1" }, log);

        first.Resolve();
        Assert.Equal(new[] { "1", "2" }, log);
        // Step 2 rejects, so step 3 never runs and the sequence is rejected.
        Assert.Equal(PromiseState.Rejected, sequence.CurState);
    }

    [Fact]
    public void APromiseSettlesOnceAndLateHandlersRunAtOnce()
    {
        var promise = new Promise();
        promise.Resolve();
        Assert.Throws<InvalidOperationException>(() => promise.Resolve());
        Assert.Throws<InvalidOperationException>(() => promise.Reject(new Exception()));

        var typed = new Promise<int>();
        typed.Resolve(1);
        Assert.Throws<InvalidOperationException>(() => typed.Resolve(2));
        int value = 0;
        // Done on a promise that is already resolved calls the handler at once, with the first
        // value, 1.
        typed.Done(v => value = v);
        Assert.Equal(1, value);
    }
}
