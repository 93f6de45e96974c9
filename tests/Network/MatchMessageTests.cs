/*
 * Connects, starts matchmaking through the socket client and runs frames until the match-start
 * timer reports a player, then checks who starts and when that turn ends.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro;
using Xunit;

[Collection("PlayerLoop")]
public class MatchMessageTests : SocketTestBase
{
    [Fact]
    public void AMatchStartTimesTheTurnOfThePlayerWhoStarts()
    {
        Connect();
        DateTime turnEnds = default(DateTime);
        string activePlayer = null;
        // Both locals are set in the same callback, so a non-null player also means turnEnds has
        // been filled.
        multiplayer.GetListener<MatchStartTimerListener>().AddCallback((ends, player) => { turnEnds = ends; activePlayer = player; });
        Service<IObbetroClient>.Instance.Emit(new MessageSendMatchmakingStart("deck-1", "ranked"));
        RunUntil(() => activePlayer != null);
        Assert.False(activePlayer.StartsWith("cpu-"));
        // The turn must end between 55 and 61 seconds after the current UTC time.
        Assert.InRange((turnEnds - DateTime.UtcNow).TotalSeconds, 55, 61);
    }
}
