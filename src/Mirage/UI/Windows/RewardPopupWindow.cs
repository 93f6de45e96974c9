/*
 * Shows a list of rewards one after another in a single popup. The OK button or the back button
 * moves to the next reward, and the caller's callback runs when the window hides after the last
 * one. Show stores the list and the callback on the shared window instance and opens it at index
 * 0. ShowNextReward advances the index and closes the window once the index passes the end.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class RewardPopupWindow : Window, IOnWindowInitialized, IOnWindowHide, IOnBackButtonPressed
    {
        private List<Reward> rewards;

        private int currentReward;
        [SerializeField]
        private RewardVisualizer rewardVisualizer;

        private Action callback;

        [SerializeField]
        private TextButtonSubPrefab okButton = null;
        public static void Show(Action callback, params Reward[] rewards)
        {

            // Copies the params array into a list for the main overload.
            Show(callback, new List<Reward>(rewards));
        }

        /// <summary>
        /// The list must hold at least one reward, because index 0 is read straight away. The
        /// callback is invoked on hide without a null check, so it must be set.
        /// </summary>
        public static void Show(Action callback, List<Reward> rewards)
        {
            var rewardWindow = new ServiceReference<IWindowService>().Reference.GetWindow<RewardPopupWindow>();

            rewardWindow.callback = callback;

            rewardWindow.rewards = rewards;
            rewardWindow.StartDisplaySequence();
        }

        public void OnWindowInitialized(Window window)
        {
            this.okButton.Instance.Button.onClick.AddListener(this.ShowNextReward);
        }

        private void StartDisplaySequence()
        {
            this.Open();

            this.currentReward = 0;
            this.Display(this.rewards[this.currentReward]);
        }

        private void Display(Reward reward)
        {
            // Resets before initializing so nothing from the previous reward stays on the
            // visualizer.
            this.rewardVisualizer.Reset();
            this.rewardVisualizer.Initialize(reward);
            this.rewardVisualizer.Display();
        }

        public void ShowNextReward()
        {
            this.currentReward++;

            // With 3 rewards, the third OK press raises the index to 3 and closes the window
            // instead of reading past the end.
            if (this.currentReward >= this.rewards.Count)
            {
                this.Close();
                return;
            }

            this.Display(this.rewards[this.currentReward]);
        }

        public void OnWindowHide()
        {
            this.rewardVisualizer.Reset();
            // Runs on every hide, so the callback fires once the last reward has been dismissed.
            this.callback.Invoke();
        }

        public void OnBackButtonPressed()
        {
            // Back acts like OK: it moves to the next reward instead of closing at once.
            ShowNextReward();
        }
    }
}
