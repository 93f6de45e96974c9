using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// The requests that start a match. They play the selected deck; matchmaking asks for the
    /// selected game type (lower case, e.g. "ranked"), the campaign for the selected stage.
    /// </summary>
    public partial class MultiplayerService
    {
        private ServiceReference<GameDataService> gameDataService;
        private ServiceReference<CampaignService> campaignService;

        public void SendStartMatchmaking()
        {
            Send(new MessageSendMatchmakingStart(gameDataService.Reference.SelectedDeckID, gameDataService.Reference.GameType.ToString().ToLower()), SocketReceiveMessageType.MATCH_START);
        }

        public void SendStartSingleplayer()
        {
            Send(new MessageSendSingleplayerStart(gameDataService.Reference.SelectedDeckID, campaignService.Reference.SelectedStage.Id), SocketReceiveMessageType.MATCH_START);
        }

        public void ChallengeFriend(string uid, string gameMode)
        {
            Send(new MessageSendChallengeFriend(uid, gameDataService.Reference.SelectedDeckID, gameMode), SocketReceiveMessageType.CHALLENGE_FRIEND);
        }

        public void RespondToChallenge(string token, bool accept)
        {
            Send(new MessageSendChallengeResponse(token, accept, gameDataService.Reference.SelectedDeckID), SocketReceiveMessageType.MATCH_START);
        }
    }
}
