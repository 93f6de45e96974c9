/*
 * Turns the server's match-start and match-resume socket messages into client data.
 * MatchStartListener and MatchStartTimerListener both answer MATCH_START. The first builds a
 * MatchStartData from the parsed state, options and game results. The second pulls out only the
 * turn deadline and the active player's id, and MatchResumeTimerListener does the same for
 * MATCH_RESUME. Each ParseMessage fills its out values and returns true.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Read-only from outside, since every property is set only in the constructor; the gameResults
    /// list is stored as the reference passed in.
    /// </summary>
    public class MatchStartData
    {
        public MatchState MatchState { get; private set; }
        public Options Options { get; private set; }
        public List<GameResult> gameResults { get; private set; }

        public MatchStartData(MatchState matchState, Options options, List<GameResult> gameResults)
        {
            MatchState = matchState;
            Options = options;
            this.gameResults = gameResults;
        }
    }
    
    
    public class MatchStartListener : ServerMessageListener<MessageReceiveMatchStart, MatchStartData>
    {
        private ServiceLocator.ServiceReference<MultiplayerService> multiplayerService;
        
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.MATCH_START; }
        }
        
        /// <summary>
        /// When both state and matchState are set, state wins and goes through
        /// ParseOldMatchStateData; matchState is read only when state is null. Game results and
        /// options are parsed either way, and the method never returns false.
        /// </summary>
        protected override bool ParseMessage(MessageReceiveMatchStart message, out MatchStartData matchStartData)
        {
            MatchState matchState;
            if (message.state != null)
            {
                matchState = MessageDataUtility.ParseOldMatchStateData(message.state);
            }
            else
            {
                matchState = MessageDataUtility.ParseMatchStateData(message.matchState);
            }
            
            var gameResults = MessageDataUtility.ParseGameResultData(message.gameResults);
            var options = MessageDataUtility.ParseOptionsData( message.options);
            matchStartData = new MatchStartData(matchState, options, gameResults);
            return true;
        }
    }
    
    public class MatchStartTimerListener : ServerMessageListener<MessageReceiveMatchStart, DateTime, string>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.MATCH_START; }
        }

        protected override bool ParseMessage(MessageReceiveMatchStart message, out DateTime turnEndsStamp, out string activePlayerId)
        {
            // Stays default(DateTime), i.e. DateTime.MinValue, when turnEndsAt is 0; any nonzero
            // value goes through FromUnixTimestamp.
            turnEndsStamp = new DateTime();
            
            if (message.turnEndsAt != 0)
            {
                turnEndsStamp = message.turnEndsAt.FromUnixTimestamp();
            }
            
            // Makes the same choice as MatchStartListener. With state present, the id comes from
            // its activePlayerUserid; otherwise it is the uid of the first player flagged
            // isActive. At least one such player must exist, since Find returns null when none
            // matches.
            if (message.state != null)
            {
                activePlayerId = message.state.activePlayerUserid;
            }
            else
            {
                activePlayerId = message.matchState.players.Find(p=>p.isActive).uid;
            }

            
            return true;
        }
    }
    
    public class MatchResumeTimerListener : ServerMessageListener<MessageReceiveMatchResume, DateTime, string>
    {

        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.MATCH_RESUME; }
        }

        protected override bool ParseMessage(MessageReceiveMatchResume message, out DateTime turnEndsStamp, out string activePlayerId)
        {
            // Same deadline rule as the start timer: left at DateTime.MinValue when turnEndsAt is
            // 0.
            turnEndsStamp = new DateTime();
            
            if (message.turnEndsAt != 0)
            {
                turnEndsStamp = message.turnEndsAt.FromUnixTimestamp();
            }

            // A resume message is read only through matchState, so the active player always comes
            // from its player list and one player must be flagged isActive.
            activePlayerId = message.matchState.players.Find(p=>p.isActive).uid;
            
            return true;
        }
    }
    
}
