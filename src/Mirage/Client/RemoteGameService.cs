/*
 * Runs a match on the client against a server reached through the multiplayer service. It starts a
 * match from MatchStartData, sends player actions as match messages, and tears everything down in
 * Reset. Starting sets the match state, options and active player, moves the state machine, and
 * loads the board environment, then plays the opening results through GameResultQueue. Later match
 * results replace the options and feed more results into the same queue. Actions are turned into
 * option indices through Options before sending, so the options must match the current state. The
 * reward flow waits for the queue to finish before resetting and showing rewards.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.GameFlow;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using System;
using UnityEngine;

namespace Pelsara.Mirage.Client {
    public class RemoteGameService : IGameService {
        private ServiceReference<TimerService> timerService = new ServiceReference<TimerService>();
        private ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
        private ServiceReference<GameStateMachine> gameStateMachine = new ServiceReference<GameStateMachine>();
        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
        private ServiceReference<CameraController> cameraController = new ServiceReference<CameraController>();
        private ServiceReference<BackgroundController> backgroundController = new ServiceReference<BackgroundController>();
        private ServiceReference<IAnalyticsService> analyticsService = new ServiceReference<IAnalyticsService>();
        private ServiceReference<GameFlowManager> gameFlowManager = new ServiceReference<GameFlowManager>();
        private GameBoard gameBoard;
        private Options options;
        private MatchState matchState;
        /// <summary>
        /// Set from the match state at start, then updated by each TurnStarted result.
        /// </summary>
        private string activePlayerId;

        private GameResultQueue gameResultQueue = new GameResultQueue();

        private bool isSinglePlayer = false;
        /// <summary>
        /// Set by EndTurn so that the next TurnStarted for the other player does not raise the
        /// local end-turn event a second time.
        /// </summary>
        private bool turnWasEnded = false;
        /// <summary>
        /// Blocks repeated StartSingleplayer calls while a start request is still pending.
        /// </summary>
        private bool startingSingplePlayer = false;

        public event System.Action OnGameInitializedEvent;
        public event System.Action OnGameLoadedEvent;
        public event System.Action OnGameTerminatedEvent;
        public event System.Action OnLocalPlayerEndTurnEvent;

        public GameResultQueue GameResultQueue           { get { return gameResultQueue; } }

        public GameBoard GameBoard                  { get { return gameBoard; } }
        public Options Options                      { get { return options; } }
        public MatchState MatchState                { get { return matchState; } set { matchState = value; } }

        public string CurrentMatchId                { get { return matchState.MatchID; } }
        /// <summary>
        /// These players are looked up by id on every read, from ids held in matchState or
        /// activePlayerId, so they need a started match.
        /// </summary>
        public Player LocalPlayer                   { get { return ClientModel<Player>.FromId(matchState.LocalPlayer.Id); } }
        public Player RemotePlayer                  { get { return ClientModel<Player>.FromId(matchState.RemotePlayer.Id); } }
        public Player BottomPlayer                  { get { return ClientModel<Player>.FromId(matchState.BottomPlayer.Id); } }
        public Player TopPlayer                     { get { return ClientModel<Player>.FromId(matchState.TopPlayer.Id); } }
        public Player ActivePlayer                  { get { return ClientModel<Player>.FromId(activePlayerId); } }

        public bool IsSinglePlayer                  { get { return isSinglePlayer; } }

        public RemoteGameService() {
            // Registers a fallback on the match start listener, so a match start that arrives with
            // no other listener still runs StartGame.
            multiplayerService.Reference.GetListener<MatchStartListener>().SetDefaultCallback((matchStartData) => {
                Debug.LogFormat("<color=#FFA500>{0}</color>", "GAME STARTED WITHOUT ANY LISTENERS. THIS IS TEMPORARY");
                StartGame(matchStartData);
            });
        }

        public Player GetPlayer(PlayerType playerType) {
            switch (playerType) {
                case PlayerType.LocalPlayer: return LocalPlayer;
                case PlayerType.RemotePlayer: return RemotePlayer;
            }
            return null;
        }

        public bool IsPlayerActive(PlayerType playerType) {
            // For PlayerType.None, GetPlayer returns null, and the result depends on whether
            // ActivePlayer also compares equal to null.
            return GetPlayer(playerType) == ActivePlayer;
        }

        public void StartSingleplayer() {
            // The flag is cleared on both the success path and the failure path, so a failed start
            // does not block later attempts.
            if (startingSingplePlayer) {
                return;
            }

            startingSingplePlayer = true;

            isSinglePlayer = true;
            // The one-shot subscription is made before the request is sent, so the response cannot
            // arrive unobserved; StatusWindow is shown for the same promise.
            var matchStart = multiplayerService.Reference.ListenOnce<MatchStartListener, MatchStartData>();
            matchStart.Then((matchStartData) => {
                startingSingplePlayer = false; 
                StartGame(matchStartData);
                return new Promises.Promise();
            }).Catch((ex) => {
                startingSingplePlayer = false;
                Debug.LogError("Error starting singleplayer: " + ex.ToString());
            });

            StatusWindow.Show(matchStart);
            multiplayerService.Reference.SendStartSingleplayer();
        }

        public void StartGame(MatchStartData matchStartData) {
            // Recomputed from the game type, which overrides the value StartSingleplayer set.
            isSinglePlayer = gameDataService.Reference.GameType == GameType.Campaign;
            // Reset removes these two callbacks again, so each StartGame is meant to be followed
            // by a Reset before the next one.
            multiplayerService.Reference.GetListener<MatchResultListener>().AddCallback(OnMatchResult);
            multiplayerService.Reference.GetListener<MatchRewardListener>().AddCallback(OnMatchReward);
            gameResultQueue.AddResultListener<TurnStarted>(OnTurnStarted);

            matchState = matchStartData.MatchState;
            options = matchStartData.Options;
            gameBoard = matchState.GameBoard;

            activePlayerId = matchState.ActivePlayer.Id;

            // The state transition and the initialized event come before the camera switch and
            // environment load. The opening results are played only after the environment has
            // loaded and a further 0.01 s wait.
            gameStateMachine.Reference.DoTransition<StartGameTransition>();

            OnGameInitializedEvent.Dispatch();

            cameraController.Reference.SwitchToCamera(CameraController.Type.InGame);

            EnvironmentLoader.LoadEnvironment(matchState.BoardLayout, () => {
                Routine.WaitForSeconds(0.01f, () => {
                    OnGameLoadedEvent.Dispatch();
                    GameResultQueue.Play(matchStartData.gameResults);
                    backgroundController.Reference.SetBackground(matchState.BoardLayout);
                });
            });
        }

        /// <summary>
        /// Trace: after a local EndTurn, a TurnStarted for the remote player finds turnWasEnded
        /// true, clears it, and dispatches nothing. If the local turn ends without EndTurn, the
        /// flag is false and the end-turn event fires here. A turn starting for the local player
        /// changes nothing but activePlayerId.
        /// </summary>
        private void OnTurnStarted(TurnStarted gameResult) {
            activePlayerId = gameResult.Player.Id;

            if (activePlayerId != LocalPlayer.Id) {
                if (!turnWasEnded) {
                    OnLocalPlayerEndTurnEvent.Dispatch();
                } else {
                    turnWasEnded = false;
                }
            }
        }

        private void OnMatchResult(MatchResultData matchResultData) {
            options = matchResultData.Options;

            // The conceding flag is true only when the match finished and the reason is Conceded.
            bool isOpponentConceding = matchResultData.DidMatchFinish && matchResultData.FinishReason == ReasonType.Conceded;
            GameResultQueue.Play(matchResultData.GameResults, isOpponentConceding);
        }

        private void OnMatchReward(MatchEndData matchEndData) {
            // Everything waits for ResultQueueFinished, so queued results play out before Reset
            // clears the board and the reward screen opens.
            GameResultQueue.AddResultListener<ResultQueueFinished>((gameResult) => {
                Reset();

                // The two flags are DidWin and its negation, so a win gives (true, false) and a
                // loss gives (false, true).
                ProgressReward progressReward = new ProgressReward(matchEndData.UserDataUpdate, matchEndData.DidWin, !matchEndData.DidWin, "");
                if (matchEndData.DidWin) {
                    gameStateMachine.Reference.DoTransition<WinGameTransition>();
                } else {
                    gameStateMachine.Reference.DoTransition<LoseGameTransition>();
                }

                progressReward.SetReturnToPreviousScreen(false);
                progressReward.Show().Then(() => {
                    OnMatchRewardShown();
                });
            });
        }

        private void OnMatchRewardShown() {
            gameStateMachine.Reference.DoTransition<ResetGameTransition>();

            gameFlowManager.Reference.OpenMainMenuOrCampaign();
        }

        /// <summary>
        /// GetPlayOption returns null when the card cannot be played on the tile, and reading
        /// CardIndex would then throw. Callers must check CanPlayCardAt first; RecycleCard likewise
        /// needs CanRecycleCard.
        /// </summary>
        public Promises.IPromise PlayCard(Card card, Client.Board.Tile tile) {
            PlayOption playOption = options.GetPlayOption(card, tile);
            return DoGameplayAction(new MessageSendPlayCard(CurrentMatchId, playOption.CardIndex, playOption.TargetIndex));
        }

        public Promises.IPromise RecycleCard(Card card) {
            RecycleOption recycleOption = options.GetRecycleOption(card);
            return DoGameplayAction(new MessageSendRecycleCard(CurrentMatchId, recycleOption.CardIndex));
        }
        
        public Promises.IPromise EndTurn() {
            // The flag is set before the request is sent, so the TurnStarted that follows will not
            // raise the end-turn event again.
            turnWasEnded = true;
            OnLocalPlayerEndTurnEvent.Dispatch();

            return DoGameplayAction(new MessageSendEndTurn(CurrentMatchId));
        }

        public Promises.IPromise ForfeitGame() {
            return DoGameplayAction(new MessageSendMatchForfeit(CurrentMatchId));
        }

        /// <summary>
        /// A default TurnExpirationTime means no turn timer, and then the default DateTime is
        /// returned. Otherwise the result is now plus the remaining time; for example, 12 s
        /// remaining gives now + 12 s.
        /// </summary>
        private System.DateTime GetGameplayExpireTime() {
            System.DateTime expireTime = new System.DateTime();
            if (timerService.Reference.TurnExpirationTime != new System.DateTime()) {
                expireTime = System.DateTime.Now + timerService.Reference.RemainingTurnTime;
            }
            return expireTime;
        }

        /// <summary>
        /// Failures are passed to the handler through a cast to NetworkErrorException.
        /// </summary>
        private Promises.IPromise DoGameplayAction(SendMatchMessage message) {
            Promises.IPromise promise = multiplayerService.Reference.HandleGameplayAction(message, GetGameplayExpireTime());
            return promise.Catch((exc) => {
                HandleGameplayException((NetworkErrorException)exc);
            });
        }

        private void HandleGameplayException(NetworkErrorException exception) {
            NetworkErrorType errorType = exception.errorType;
            // Only an unknown-match error is handled, and only in campaign games. There it rewires
            // the unknown-match popup's first button to reset and return to the main menu or
            // campaign.
            switch (errorType) {
                case NetworkErrorType.MIRAGE_GAMEPLAY_UNKNOWN_MATCH:
                    if (gameDataService.Reference.GameType == GameType.Campaign) {
                        var openMainMenuCallback = new System.Action(() => {
                            Reset();
                            gameStateMachine.Reference.DoTransition<ResetGameTransition>();
                            gameFlowManager.Reference.OpenMainMenuOrCampaign();
                        });

                        InfoPopupConfigItem.UnknownMatchError.Data.OverrideButton1Callback(openMainMenuCallback);
                    }
                    break;
            }
        }

        /// <summary>
        /// Listeners are removed and the terminated event raised before the environment is
        /// unloaded, the result queue cleared and all client models cleared.
        /// </summary>
        public void Reset() {
            isSinglePlayer = false;
            multiplayerService.Reference.GetListener<MatchResultListener>().RemoveCallback(OnMatchResult);
            multiplayerService.Reference.GetListener<MatchRewardListener>().RemoveCallback(OnMatchReward);
            OnGameTerminatedEvent.Dispatch();

            EnvironmentLoader.UnloadCurrentEnvironment();
            GameResultQueue.Clear();
            ClientModel.ClearAll();
        }
    }
}
