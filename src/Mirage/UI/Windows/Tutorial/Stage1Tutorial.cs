/*
 * Walks the local player through the first stage's rules as a chain of steps, each started by a
 * game result or a tap. Listeners on the game's result queue (turn starts, unit spawns, advances,
 * attacks, queue finishes) drive the chain. Each handler removes its own listener so it reacts
 * once, and most steps add the next step's listener only after they fire, so they cannot run out
 * of order. The combat explanation is the exception: it is armed at the start and runs on the
 * first attack, whenever that happens. Panels are faded in and, after a tap, faded out and
 * deactivated before the next appears. The auto-movement and combat steps hold the queue's
 * onFinished callback and freeze Time.timeScale until the player continues, which is why their
 * fades run on unscaled time.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Windows.Gameplay;
using System;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    public class Stage1Tutorial : StageTutorial
    {
        /// <summary>
        /// Title and text passed to the balloon shown while waiting for the first unit to be
        /// placed.
        /// </summary>
        [Header("Placement Rules")]
        [SerializeField]
        private string placementRulesTitle;

        [SerializeField]
        private string placementRulesDescription;

        [Header("Front line Rules")]
        [SerializeField]
        private CanvasGroup frontLineGroup;

        [Header("Auto Movement Rules")]
        [SerializeField]
        private CanvasGroup autoMovementGroup;

        [Header("Front line Movement Rules")]
        [SerializeField]
        private CanvasGroup frontLineAdvanceGroup;

        [Header("End Turn Rules")]
        [SerializeField]
        private CanvasGroup endTurnGroup;

        [Header("Movement Rules")]
        [SerializeField]
        private CanvasGroup movementGroup;
        /// <summary>
        /// Target that DisplayCardAt moves hand card 0 to while the attribute panels are shown.
        /// </summary>
        [SerializeField]
        private RectTransform cardPosition;

        [Header("Base Rules")]
        [SerializeField]
        private CanvasGroup baseGroup;

        [Header("Strenght Rules")]
        [SerializeField]
        private CanvasGroup strenghtGroup;

        [Header("Combat Rules")]
        [SerializeField]
        private string combatTitle;

        [SerializeField]
        private string combatDescription;

        /// <summary>
        /// Gives access to the hand controller used to reorder, highlight and display card 0.
        /// </summary>
        private ServiceReference<PlayerCardVisualsController> handVisuals = new ServiceReference<PlayerCardVisualsController>(null);
        private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>(null);

        /// <summary>
        /// Holds the combat freeze tween, assigned only in OnCombat, so both resume paths can kill
        /// it before ramping timeScale back to 1; otherwise two tweens would write Time.timeScale
        /// at once.
        /// </summary>
        private Tweener timescaleTween;
        /// <summary>
        /// Read through the service on every access rather than cached.
        /// </summary>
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

            // Filtered by IsPlayerMe, so only the local player's turn start begins the chain.
            this.resultQueue.AddResultListener<TurnStarted>(this.ShowBaseRules, this.IsPlayerMe);

            // Armed independently of the chain, so the combat explanation shows on the first
            // attack at any point in the stage.
            this.resultQueue.AddResultListener<TileObjectAttacked>(this.OnCombat);

            // Panels start inactive and fully transparent so each later DOFade(1) starts from
            // invisible.
            this.frontLineGroup.gameObject.SetActive(false);
            this.frontLineGroup.alpha = 0;

            this.frontLineAdvanceGroup.gameObject.SetActive(false);
            this.frontLineAdvanceGroup.alpha = 0;

            this.movementGroup.gameObject.SetActive(false);
            this.movementGroup.alpha = 0;

            this.baseGroup.gameObject.SetActive(false);
            this.baseGroup.alpha = 0;

            this.strenghtGroup.gameObject.SetActive(false);
            this.strenghtGroup.alpha = 0;
        }

        /// <summary>
        /// Filter passed to the TurnStarted listeners, and passed again when they are removed.
        /// </summary>
        private bool IsPlayerMe(IPlayerResult gameResult)
        {
            return gameResult.Player.GetPlayerType() == PlayerType.LocalPlayer;
        }

        private void ShowBaseRules(TurnStarted gameResult)
        {
            // Removed first so the base rules are shown only on the first local turn start.
            this.resultQueue.RemoveResultListener<TurnStarted>(this.ShowBaseRules, this.IsPlayerMe);

            this.tutorialWidgets.TapToContinue(this.ContinueBaseRules);

            this.baseGroup.gameObject.SetActive(true);
            this.baseGroup.DOFade(1, 0.4f);
        }

        private void ContinueBaseRules()
        {
            this.EndTutorialStep("Explains how to win", 1, false);
            // The next panel is shown only once this fade has completed, so two panels never
            // overlap.
            this.baseGroup.DOFade(0, 0.4f).OnComplete(() => {

                this.ShowFrontlineRules();
            });
        }

        private void ShowFrontlineRules()
        {
            // Deactivated only here, after its fade-out has finished.
            this.baseGroup.gameObject.SetActive(false);

            this.tutorialWidgets.TapToContinue(this.ContinueFrontLineRules);

            this.frontLineGroup.gameObject.SetActive(true);
            this.frontLineGroup.DOFade(1, 0.4f);
        }

        private void ContinueFrontLineRules()
        {
            this.EndTutorialStep("Explains the Placement rules", 2, false);
            this.frontLineGroup.DOFade(0, 0.4f).OnComplete(() => {

                this.ShowPlacementRules();
            });
        }

        private void ShowPlacementRules()
        {
            this.frontLineGroup.gameObject.SetActive(false);

            // Fires on the first UnitSpawned; the balloon stays up until then.
            this.resultQueue.AddResultListener<UnitSpawned>(this.OnPlacedFirstUnit);

            this.tutorialWidgets.ShowBalloon(this.placementRulesTitle, this.placementRulesDescription, 338);
        }

        private void OnPlacedFirstUnit(UnitSpawned gameResult)
        {
            this.EndTutorialStep("Explains placing units", 3, false);

            this.resultQueue.RemoveResultListener<UnitSpawned>(this.OnPlacedFirstUnit);
            this.tutorialWidgets.HideBalloon();

            // The tap handler is installed after 0.5 s, while the panel below fades in after a 1 s
            // delay.
            Routine.WaitForSeconds(0.5f, () => {

                this.tutorialWidgets.TapToContinue(this.EndFrontLineAdvance);
            });

            this.frontLineAdvanceGroup.gameObject.SetActive(true);
            this.frontLineAdvanceGroup.DOFade(1, 0.4f).SetDelay(1);
        }

        private void EndFrontLineAdvance()
        {
            // SetUpdate(true) runs the fade on unscaled time.
            this.frontLineAdvanceGroup.DOFade(0, 0.4f).SetUpdate(true).OnComplete(this.ContinueFrontlineAdvance);
        }

        private void ContinueFrontlineAdvance()
        {
            this.EndTutorialStep("Explains the frontline", 4, false);

            this.frontLineAdvanceGroup.gameObject.SetActive(false);

            // Short 0.1 s pause before the end-turn panel.
            Routine.WaitForSeconds(0.1f, () => {

                this.ShowEndTurn();
            });
        }

        private void ShowEndTurn()
        {
            // Settings stay blocked while the end-turn panel waits and are unblocked in
            // EndTurnRules.
            this.tutorialWidgets.CloseConcedeAndOptions();
            this.tutorialWidgets.BlockSettings();

            // No player filter: any player's next turn start, which follows the local player
            // ending their turn, ends this step.
            this.resultQueue.AddResultListener<TurnStarted>(this.EndTurnRules);

            this.endTurnGroup.gameObject.SetActive(true);
            this.endTurnGroup.DOFade(1, 0.4f).SetDelay(1);
        }

        private void EndTurnRules(TurnStarted result)
        {
            this.EndTutorialStep("Explains ending the turn", 5, false);

            this.tutorialWidgets.UnblockSettings();
            this.resultQueue.RemoveResultListener<TurnStarted>(this.EndTurnRules);

            this.endTurnGroup.DOFade(0, 0.4f).OnComplete(() => {

                this.endTurnGroup.gameObject.SetActive(false);
            });

            // The next local turn start arms the auto-movement explanation.
            this.resultQueue.AddResultListener<TurnStarted>(this.OnAutoMovementStartTurn, this.IsPlayerMe);
        }

        private void OnAutoMovementStartTurn(TurnStarted gameResult)
        {
            this.resultQueue.RemoveResultListener<TurnStarted>(this.OnAutoMovementStartTurn, this.IsPlayerMe);

            // Fires on the first TileObjectAdvanced during that local turn.
            this.resultQueue.AddResultListener<TileObjectAdvanced>(this.OnAutoMovementStartMove);
        }

        /// <summary>
        /// onFinished is not invoked here; it is held until OnAutoMovementContinue, one second
        /// after the tap.
        /// </summary>
        private void OnAutoMovementStartMove(TileObjectAdvanced gameResult, Action onFinished)
        {
            this.resultQueue.RemoveResultListener<TileObjectAdvanced>(this.OnAutoMovementStartMove);

            // Freezes scaled time at once; the panel fade below uses SetUpdate(true) so it still
            // animates.
            Time.timeScale = 0f;
            this.tutorialWidgets.DisableInteraction();

            this.handVisuals.Reference.HandVisualsController.ReorderCards(0, 0.3f);
            this.tutorialWidgets.TapToContinue(() => {

                this.EndTutorialStep("Explains Automovement", 6, false);

                this.tutorialWidgets.DisableInteraction();
                this.OnAutoMovementContinue(onFinished);
            });

            this.autoMovementGroup.gameObject.SetActive(true);
            this.autoMovementGroup.DOFade(1, 0.4f).SetUpdate(true);
        }

        /// <summary>
        /// Fades the panel out and ramps time back to normal before releasing the held result.
        /// </summary>
        private void OnAutoMovementContinue(Action onFinished)
        {
            this.autoMovementGroup.DOFade(0, 0.4f).SetUpdate(true).OnComplete(()=>{

                this.autoMovementGroup.gameObject.SetActive(false);
            });

            this.tutorialWidgets.DisableInteraction();

            // The combat freeze tween may still be running; killing it stops it writing 0 while
            // timeScale is ramped up.
            if (this.timescaleTween != null)
                this.timescaleTween.Kill();

            // Ramps Time.timeScale from its current value to 1 over one second of unscaled time.
            DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1, 1).SetUpdate(true);

            Routine.WaitForSeconds(1f, () => {

                // Registered before onFinished runs so a ResultQueueFinished raised by releasing
                // the queue is not missed.
                this.resultQueue.AddResultListener<ResultQueueFinished>(this.ShowStrengthRules);
            onFinished();
            });
        }

        private void ShowStrengthRules(ResultQueueFinished gameResult)
        {
            this.tutorialWidgets.DisableInteraction();
            this.resultQueue.RemoveResultListener<ResultQueueFinished>(this.ShowStrengthRules);

            // Card 0 loses its highlight and is shown at cardPosition; ContinueMovementRules
            // reverses both.
            Routine.WaitForSeconds(0.5f, () => {

                this.handVisuals.Reference.HandVisualsController.SetHighlightActive(0, false);
                this.handVisuals.Reference.HandVisualsController.DisplayCardAt(0, this.cardPosition);

                this.tutorialWidgets.TapToContinue(this.ContinueStrengthRules);

                // This step shows movementGroup; strenghtGroup follows in ShowMovementRules.
                this.movementGroup.gameObject.SetActive(true);
                this.movementGroup.DOFade(1, 0.4f).SetUpdate(true);
            });
        }

        private void ContinueStrengthRules()
        {
            this.EndTutorialStep("Explains Strength Attribute", 7, false);

            this.movementGroup.DOFade(0, 0.4f).SetUpdate(true).OnComplete(()=>{

                this.movementGroup.gameObject.SetActive(false);
                this.ShowMovementRules();
            });
        }

        private void ShowMovementRules()
        {
            this.tutorialWidgets.TapToContinue(this.ContinueMovementRules);

            this.strenghtGroup.gameObject.SetActive(true);
            this.strenghtGroup.DOFade(1, 0.4f).SetUpdate(true);
        }

        private void ContinueMovementRules()
        {
            this.EndTutorialStep("Explains Movement Attribute", 8, false);

            this.strenghtGroup.DOFade(0, 0.4f).SetUpdate(true).OnComplete(()=>{

                this.strenghtGroup.gameObject.SetActive(false);
                // Card 0 is highlighted again and returned to the hand before play resumes.
                this.handVisuals.Reference.HandVisualsController.SetHighlightActive(0, true);
                this.handVisuals.Reference.HandVisualsController.ReorderCards(0, 0.3f);
            });

            // Interaction returns after 0.8 s, once the 0.4 s fade-out has finished.
            Routine.WaitForSeconds(0.8f, () => {

                this.tutorialWidgets.EnableInteraction();
            });
        }

        private void OnCombat(TileObjectAttacked gameResult, Action onFinished)
        {
            this.resultQueue.RemoveResultListener<TileObjectAttacked>(this.OnCombat);

            // Runs on unscaled time: a scaled tween would slow down as the timeScale it drives
            // approaches 0.
            this.timescaleTween = DOTween.
                To(() => Time.timeScale, x => Time.timeScale = x, 0, 0.1f).
                SetUpdate(true);

            // Combat continues only from the balloon's callback.
            this.tutorialWidgets.ShowBalloon(this.combatTitle, this.combatDescription, -338, () => {

                this.OnCombatContinue(onFinished);
            });
        }

        private void OnCombatContinue(Action onFinished)
        {
            // Only this step and Stage2's last step pass true.
            this.EndTutorialStep("Explains Combat", 9, true);
            this.tutorialWidgets.HideBalloon();

            // The held result is released before time is ramped back to 1.
            onFinished();

            if (this.timescaleTween != null)
                this.timescaleTween.Kill();

            DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1, 1).SetUpdate(true);
        }
    }
}
