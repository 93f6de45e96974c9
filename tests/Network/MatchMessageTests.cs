using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro;
using Xunit;

[Collection("PlayerLoop")]
public class MatchMessageTests : SocketTestBase
{
    [Fact]
    public void AMatchStartTimesTheActivePlayersTurnAndAnActionOnAnotherMatchIsRefused()
    {
        Connect();
        DateTime turnEnds = default(DateTime);
        string activePlayer = null;
        multiplayer.GetListener<MatchStartTimerListener>().AddCallback((ends, player) => { turnEnds = ends; activePlayer = player; });
        Service<IObbetroClient>.Instance.Emit(new MessageSendMatchmakingStart("deck-1", "ranked"));
        RunUntil(() => activePlayer != null);
        Assert.False(activePlayer.StartsWith("cpu-"));
        Assert.InRange((turnEnds - DateTime.UtcNow).TotalSeconds, 55, 61);

        var refused = (NetworkErrorException)Rejection(multiplayer.HandleGameplayAction(new MessageSendEndTurn("another-match"), DateTime.Now.AddSeconds(5)));
        Assert.Equal(NetworkErrorType.MIRAGE_GAMEPLAY_UNKNOWN_MATCH, refused.errorType);
    }
}
