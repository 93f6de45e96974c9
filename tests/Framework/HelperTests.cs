/*
 * Checks small helpers: integer and float ranges, Unix timestamps in milliseconds,
 * case-insensitive enum parsing and the mapping of environment keys to names. The assembly
 * attribute turns off xUnit's parallel runs, so tests that touch shared static state run one at a
 * time.
 */
using System;
using System.Collections.Generic;
using Xunit;
using Env = Pelsara.Framework.Remote.Environment;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HelperTests
{
    [Fact]
    public void RangesLerpThroughTheCurveAndContainBothEnds()
    {
        var ints = new IntRange(0, 5);
        Assert.True(ints.Contains(0) && ints.Contains(5));
        Assert.False(ints.Contains(6));
        // 0.5 of 0..5 is 2.5, which is expected to give 2. A t of 2 is expected to give the upper
        // end, 5, not 10.
        Assert.Equal(2, ints.Lerp(0.5f));
        Assert.Equal(5, ints.Lerp(2f));

        var floats = new FloatRange(2f, 6f);
        Assert.Equal(3f, floats.Lerp(0.25f));
        Assert.Equal(0.25f, floats.InverseLerp(3f));
        var random = new Random(1);
        for (int i = 0; i < 50; i++)
        {
            // Random is expected to stay in 0..4 although Contains accepts 5, so its upper end is
            // exclusive.
            Assert.InRange(ints.Random(random), 0, 4);
        }
    }

    [Fact]
    public void UnixTimestampsAreMillisecondsSinceTheEpoch()
    {
        var epoch = new DateTime(1970, 1, 1);
        Assert.Equal(epoch.AddSeconds(1.5), DateTimeExtensions.FromUnixTimestamp(1500));
        Assert.Equal(1500UL, epoch.AddSeconds(1.5).ToUnixTimestamp());
        // Called on any DateTime, FromUnixTimestamp ignores the instance and counts from the
        // epoch.
        Assert.Equal(epoch.AddSeconds(2), DateTime.Now.FromUnixTimestamp(2000));
    }

    [Fact]
    public void ALocalTimeFromATimestampGivesItBackOnAClockEastOfUtc()
    {
        JobTestBase.OnClockEastOfUtc(() => Assert.Equal(1500UL, DateTimeExtensions.FromUnixTimestamp(1500).ToUnixTimestamp()));
    }

    private enum Kind { None, FirstKind, Other }

    [Fact]
    public void EnumNamesParseIgnoringCaseAndUnknownGiveDefault()
    {
        Assert.Equal(Kind.FirstKind, EnumExtensions<Kind>.GetValue("FIRSTKIND"));
        Assert.Equal(Kind.None, EnumExtensions<Kind>.GetValue("missing"));
        // An unknown name is not dropped: "x" becomes the default, Kind.None, in its place.
        Assert.Equal(new List<Kind> { Kind.Other, Kind.None }, EnumExtensions<Kind>.GetValues(new[] { "other", "x" }));
        // A null list gives an empty result, not an exception.
        Assert.Empty(EnumExtensions<Kind>.GetValues((List<string>)null));
    }

    [Fact]
    public void EnvironmentKeysMapToNamesAndUnknownKeysToDevelopment()
    {
        Assert.Equal(Env.name.Staging2, Env.GetType("stg2"));
        Assert.Equal(Env.name.Local, Env.GetType("local"));
        Assert.Equal(Env.name.Development, Env.GetType("qa"));
    }
}
