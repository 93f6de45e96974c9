/*
 * Holds a match as its start or resume message gave it, and works out which player is local and
 * which way each base's controller faces. The constructor reads the signed-in user's id through
 * the user data service, so that service must be reachable when a MatchState is built.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// A match as it stood when its start or resume message arrived. The players come in the
    /// message's order, bottom first; the local one is the signed-in user.
    /// </summary>
    public class MatchState
    {
        private ServiceReference<UserDataService> userDataService;

        private string matchId;
        private BoardLayout boardLayout;
        private GameBoard gameBoard;
        private List<Player> players;
        private Player startingPlayer;
        private Player activePlayer;
        private Player localPlayer;
        private Player remotePlayer;

        public string MatchID { get { return matchId; } }
        public BoardLayout BoardLayout { get { return boardLayout; } }
        public GameBoard GameBoard { get { return gameBoard; } }
        public Player StartingPlayer { get { return startingPlayer; } }
        public Player ActivePlayer { get { return activePlayer; } }
        public Player LocalPlayer { get { return localPlayer; } }
        public Player RemotePlayer { get { return remotePlayer; } }
        /// <summary>
        /// BottomPlayer and TopPlayer expect at least two players, in message order: index 0 is the
        /// bottom player and index 1 the top.
        /// </summary>
        public Player BottomPlayer { get { return players[0]; } }
        public Player TopPlayer { get { return players[1]; } }

        /// <summary>
        /// Each player's direction points away from the row of the base it controls.
        /// </summary>
        public MatchState(string matchId, BoardLayout boardLayout, GameBoard gameBoard, List<Player> players, Player startingPlayer, Player activePlayer)
        {
            this.matchId = matchId;
            this.boardLayout = boardLayout;
            this.gameBoard = gameBoard;
            this.players = players;
            this.startingPlayer = startingPlayer;
            this.activePlayer = activePlayer;

            string localUserId = userDataService.Reference.UserData.UserID;
            // Find returns the first player whose id matches. If none matches, localPlayer stays
            // null, and the next line then picks the first player as remote.
            localPlayer = players.Find(p => p.Id == localUserId);
            remotePlayer = players.Find(p => p != localPlayer);

            for (int i = 0; i < gameBoard.Count; i++)
            {
                Base playerBase = gameBoard[i].Base;
                if (playerBase != null && playerBase.Controller != null)
                {
                    // A base on row 0 faces up, (0, 1); a base on any other row faces down, so a
                    // base at y = 7 gets (0, -1).
                    playerBase.Controller.Direction = new IntVector2(0, gameBoard[i].Coordinates.y == 0 ? 1 : -1);
                }
            }
        }
    }
}
