/*
 * Deserializes a game result list from JSON with FullSerializer and checks that each entry's type
 * name picks the result class to build, including results nested in a CompositeResult.
 */
using FullSerializer;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Xunit;

[Collection("PlayerLoop")]
public class ResultParsingTests
{
    [Fact]
    public void ResultsAreBuiltByTheirSerializedTypeNames()
    {
        ClientModel.ClearAll();
        string json = "{\"data\":[" +
            "{\"type\":\"TurnStartedResult\",\"values\":{\"playerId\":\"p2\"}}," +
            "{\"type\":\"CompositeResult\",\"values\":{\"gameResults\":{\"data\":[{\"type\":\"ManaChangedResult\",\"values\":{\"newValue\":2,\"playerId\":\"p1\"}}]}}}," +
            "{\"type\":\"MaxManaChangedResult\",\"values\":{\"newValue\":\"many\"}}," +
            "{\"type\":\"NoSuchResult\",\"values\":{}}]}";
        GameResultListData list = null;
        // AssertSuccessWithoutWarnings fails the test on any parse error or warning, so the bad
        // entry is dropped without either.
        new fsSerializer().TryDeserialize(fsJsonParser.Parse(json), ref list).AssertSuccessWithoutWarnings();

        // A result whose values fit none of its constructors is dropped.
        Assert.Equal(3, list.gameResults.Count);
        Assert.IsType<TurnStarted>(list.gameResults[0].CreateInstance());
        ManaChanged mana = (ManaChanged)((GameResultListData)list.gameResults[1]).gameResults[0].CreateInstance();
        Assert.Equal(2, mana.NewValue);
        // The bad MaxManaChangedResult is the entry dropped, so the third kept entry is the
        // unknown NoSuchResult, which is built as UnknownResult.
        Assert.IsType<UnknownResult>(list.gameResults[2].CreateInstance());
    }
}
