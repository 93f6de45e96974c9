/*
 * Starts a singleplayer match against the socket test server and checks how the client builds its
 * match state from the server's match-start message. The startup data is requested first and used
 * to initialise the card configs and the user data. Only then is the match start requested, with
 * the first deck's id.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro;
using Xunit;

[Collection("PlayerLoop")]
public class MatchStartTests : SocketTestBase
{
    [Fact]
    public void TheServersMatchStartBecomesTheMatchStateAndItsModels()
    {
        Connect();
        Service<IGameService>.Register(new RemoteGameService(), true);
        Service<ICardConfigManager>.Register(new RemoteCardConfigManager(), true);
        Service<UserDataService>.Register(new UserDataService(), true);
        ServerStartupData data = null;
        multiplayer.ListenOnce<StartupDataListener, ServerStartupData>(d => data = d, (code, message) => { });
        multiplayer.RequestStartupData();
        RunUntil(() => data != null);
        Service<ICardConfigManager>.Instance.Initialize(data);
        Service<UserDataService>.Instance.Initialize(data);

        MatchStartData start = null;
        multiplayer.ListenOnce<MatchStartListener, MatchStartData>(d => start = d, (code, message) => { });
        Service<IObbetroClient>.Instance.Emit(new MessageSendSingleplayerStart(data.UserDecks[0].DeckId, "training-1"));
        RunUntil(() => start != null);

        MatchState state = start.MatchState;
        // The computer opponent's id is the user's id prefixed with "cpu-".
        Assert.Equal((user.UserId, "cpu-" + user.UserId), (state.LocalPlayer.Id, state.RemotePlayer.Id));
        Assert.Same(state.LocalPlayer, state.BottomPlayer);
        Assert.Same(state.LocalPlayer, state.StartingPlayer);
        Assert.Same(state.LocalPlayer, state.ActivePlayer);
        // A width of 4 and 28 tiles give 7 rows, from row 0 at the local base to row 6 at the
        // remote one.
        Assert.Equal((4, 28), (state.GameBoard.Width, state.GameBoard.Count));
        // The base stands on its whole row and its player moves away from it.
        Assert.Same(state.LocalPlayer, state.GameBoard.GetTile(new IntVector2(3, 0)).Base.Controller);
        Assert.Same(state.RemotePlayer, state.GameBoard.GetTile(new IntVector2(2, 6)).Base.Controller);
        Assert.Equal(new IntVector2(0, 1), state.LocalPlayer.Direction);
        // The opening hand is the first four cards of the deck, while the remote hand starts empty
        // on this client.
        Assert.Equal(data.UserDecks[0].CardIds.Take(4), state.LocalPlayer.Hand.Select(c => c.TemplateID));
        Assert.Empty(state.RemotePlayer.Hand);
        // The first card is a unit: it goes on the row before the player's base.
        Assert.True(start.Options.CanPlayCardAt(state.LocalPlayer.Hand[0], state.GameBoard.GetTile(new IntVector2(1, 1))));
        Assert.False(start.Options.CanPlayCardAt(state.LocalPlayer.Hand[0], state.GameBoard.GetTile(new IntVector2(1, 2))));
        // The start message also carries the opening results: the game's start, then the first
        // turn's start.
        Assert.Equal(new[] { typeof(GameStarted), typeof(TurnStarted) }, start.gameResults.Select(r => r.GetType()));
    }
}
