using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Timers
{
    /// <summary>
    /// Keeps the server's clock and the local player's turn timer. Server times are in the local
    /// clock's time (FromUnixTimestamp); the clock follows the server's by the offset seen at the
    /// last sync.
    /// </summary>
    public class TimerService : IOnRegister
    {
        public event Action LocalPlayerTimerStarted;
        public event Action LocalPlayerTimerExtended;
        public event Action LocalPlayerTimerEnded;

        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<UserDataService> userDataService;

        private TimeSpan serverOffset;
        private DateTime turnExpirationTime;
        private Routine turnTimer;

        public DateTime CurrentServerTime
        {
            get { return DateTime.Now + serverOffset; }
        }

        /// <summary>
        /// When the local player's turn ends, in server time; default while it is not the local
        /// player's turn or the turn has no limit.
        /// </summary>
        public DateTime TurnExpirationTime
        {
            get { return turnExpirationTime; }
        }

        public TimeSpan RemainingTurnTime
        {
            get { return turnExpirationTime - CurrentServerTime; }
        }

        void IOnRegister.OnRegister()
        {
            multiplayerService.Reference.GetListener<ServerTimeListener>().AddCallback(SyncServerTime);
            multiplayerService.Reference.GetListener<MatchStartTimerListener>().AddCallback(OnTurnTimer);
            multiplayerService.Reference.GetListener<MatchTimerListener>().AddCallback(OnTurnTimer);
            multiplayerService.Reference.GetListener<MatchResumeTimerListener>().AddCallback(OnTurnTimer);
        }

        public void Initialize(ServerStartupData startupData)
        {
            SyncServerTime(startupData.TimerConfig.current.FromUnixTimestamp());
        }

        /// <summary>
        /// The moment of the local clock at which the server's clock shows serverTime.
        /// </summary>
        public DateTime ToLocalTime(DateTime serverTime)
        {
            return serverTime - serverOffset;
        }

        private void SyncServerTime(DateTime serverTime)
        {
            serverOffset = serverTime - DateTime.Now;
        }

        /// <summary>
        /// A deadline for the local player starts the timer, a later one extends it; a turn of the
        /// other player, or one without a deadline, stops it without ending it.
        /// </summary>
        private void OnTurnTimer(DateTime turnEnds, string activePlayerId)
        {
            bool running = turnExpirationTime != default(DateTime);
            turnTimer?.Stop();
            turnTimer = null;
            if (activePlayerId != userDataService.Reference.UserData.UserID || turnEnds == default(DateTime))
            {
                turnExpirationTime = default(DateTime);
                return;
            }

            bool extended = turnEnds > turnExpirationTime;
            turnExpirationTime = turnEnds;
            if (!running)
            {
                LocalPlayerTimerStarted.Dispatch();
            }
            else if (extended)
            {
                LocalPlayerTimerExtended.Dispatch();
            }

            turnTimer = Routine.WaitForSeconds((float)Math.Max(0, RemainingTurnTime.TotalSeconds), true, OnTurnTimerEnded);
        }

        private void OnTurnTimerEnded()
        {
            turnTimer = null;
            turnExpirationTime = default(DateTime);
            LocalPlayerTimerEnded.Dispatch();
        }
    }
}
