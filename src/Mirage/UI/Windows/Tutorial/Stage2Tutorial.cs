/*
 * Teaches mana and targeted spells on the local player's first two turns. A persistent TurnStarted
 * listener, filtered to the local player, arms a one-shot ResultQueueFinished listener each turn,
 * so a step starts only after that turn's results have played out. turnCounter then picks the
 * step. The mana step chains two panels with hand card 0 displayed at cardPosition. The
 * targeted-spell step shows a balloon and ends the step when the next result queue starts.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Windows.Gameplay;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    public class Stage2Tutorial : StageTutorial
    {
        [Header("Mana Rules")]
        [SerializeField]
        private CanvasGroup manaGroup;

        [Header("Card Mana Rules")]
        [SerializeField]
        private CanvasGroup cardManaGroup;
        /// <summary>
        /// Target that DisplayCardAt moves hand card 0 to during the card-mana panel.
        /// </summary>
        [SerializeField]
        private RectTransform cardPosition;

        [Header("Targeted Spell Rules")]
        [SerializeField]
        private string targetedSpellTitle;

        [SerializeField]
        private string targetedSpellDescription;

        private ServiceReference<PlayerCardVisualsController> cardVisuals = new ServiceReference<PlayerCardVisualsController>(null);
        private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>(null);

        /// <summary>
        /// Counts local-player turns whose results have finished; starts at 0.
        /// </summary>
        private int turnCounter;
        private GameResultQueue resultQueue
        {
            get
            {
                return this.gameService.Reference.GameResultQueue;
            }
        }

        protected override void OnTutorialStarted()
        {
            base.OnTutorialStarted();

            // Stays registered until the fourth local turn, when OnLocalPlayerInputStarted removes
            // it.
            this.resultQueue.AddResultListener<TurnStarted>(this.OnLocalPlayerStartTurn, this.IsPlayerMe);

            this.manaGroup.gameObject.SetActive(false);
            this.manaGroup.alpha = 0;

            this.cardManaGroup.gameObject.SetActive(false);
            this.cardManaGroup.alpha = 0;
        }

        private bool IsPlayerMe(IPlayerResult gameResult)
        {
            return gameResult.Player.GetPlayerType() == PlayerType.LocalPlayer;
        }

        private void OnLocalPlayerStartTurn(TurnStarted gameResult)
        {
            // Added on every local turn start and removed by its handler, so it fires once per
            // turn.
            this.resultQueue.AddResultListener<ResultQueueFinished>(this.OnLocalPlayerInputStarted);
        }

        /// <summary>
        /// Trace: first turn (0) shows mana, second (1) shows targeted spells, third (2) does
        /// nothing, fourth (3) removes the TurnStarted listener. The counter increments on every
        /// call.
        /// </summary>
        private void OnLocalPlayerInputStarted(ResultQueueFinished gameResult)
        {
            this.resultQueue.RemoveResultListener<ResultQueueFinished>(this.OnLocalPlayerInputStarted);

            if (this.turnCounter == 0)
            {
                this.ShowManaTutorial();
            }
            else if (this.turnCounter == 1)
            {
                this.ShowTargetedSpellTutorial();
            }
            else if (this.turnCounter == 3)
            {
                this.resultQueue.RemoveResultListener<TurnStarted>(this.OnLocalPlayerStartTurn, this.IsPlayerMe);
            }

            this.turnCounter++;
        }

        private void ShowManaTutorial()
        {
            // Interaction stays disabled through both mana panels and returns 0.8 s after the
            // second is dismissed.
            this.tutorialWidgets.DisableInteraction();

            this.tutorialWidgets.TapToContinue(this.OnManaContinue);

            this.manaGroup.gameObject.SetActive(true);
            this.manaGroup.DOFade(1, 0.4f);
        }

        private void OnManaContinue()
        {
            this.EndTutorialStep("Explains Manapool", 1, false);
            this.tutorialWidgets.DisableInteraction();

            this.manaGroup.DOFade(0, 0.4f).OnComplete(()=>{

                this.manaGroup.gameObject.SetActive(false);
                this.ShowCardManaTutorial();
            });
        }

        private void ShowCardManaTutorial()
        {
            this.tutorialWidgets.TapToContinue(this.OnCardManaContinue);

            this.tutorialWidgets.DisableInteraction();
            this.cardManaGroup.gameObject.SetActive(true);
            this.cardManaGroup.DOFade(1, 0.4f);

            // Card 0 loses its highlight and is shown at cardPosition; OnCardManaContinue restores
            // it.
            this.cardVisuals.Reference.HandVisualsController.SetHighlightActive(0, false);
            this.cardVisuals.Reference.HandVisualsController.DisplayCardAt(0, this.cardPosition);
        }

        private void OnCardManaContinue()
        {
            this.EndTutorialStep("Explains Mana Attribute", 2, false);

            this.cardManaGroup.DOFade(0, 0.4f).OnComplete(() => {

                this.cardManaGroup.gameObject.SetActive(false);
                this.cardVisuals.Reference.HandVisualsController.SetHighlightActive(0, true);
                this.cardVisuals.Reference.HandVisualsController.ReorderCards(0, 0.3f);
            });

            Routine.WaitForSeconds(0.8f, () => {

                this.tutorialWidgets.EnableInteraction();
            });
        }

        private void ShowTargetedSpellTutorial()
        {
            this.resultQueue.AddResultListener<ResultQueueStarted>(this.OnResultQueueStarted);

            // No continue callback is given, so this step ends through OnResultQueueStarted, not a
            // tap.
            this.tutorialWidgets.ShowBalloon(this.targetedSpellTitle, this.targetedSpellDescription, 625, null, true);
        }

        /// <summary>
        /// Fires the next time the result queue starts after the balloon appears.
        /// </summary>
        private void OnResultQueueStarted(ResultQueueStarted gameResult)
        {
            EndTutorialStep("Explains Targetted Spells", 3, true);
            this.resultQueue.RemoveResultListener<ResultQueueStarted>(this.OnResultQueueStarted);
        }
    }
}
