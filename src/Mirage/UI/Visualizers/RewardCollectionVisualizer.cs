/*
 * Builds and shows the rewards in a RewardCollection, given directly or taken from a QuestData.
 * Initialize clones the rewardVisualizer template once per resource and per pack reward, and adds
 * one CardListVisualizer clone for all card rewards. Every clone goes under the template's parent,
 * and each resource and pack adds a localized summary to RewardText. Display hides the template
 * and shows every clone, while Reset destroys them. Initialize only appends, so Reset has to run
 * before re-initializing with other rewards.
 */
using System;
using System.Collections.Generic;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Widgets.Popups;
using UnityEngine;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine.Serialization;
using TMPro;
using Pelsara.Framework.Localization;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class RewardCollectionVisualizer : MonoBehaviour, IDataVisualizer<RewardCollection>, IDataVisualizer<QuestData>
    {
        [SerializeField]
        private RewardVisualizer rewardVisualizer;

        [SerializeField]
        private CardListVisualizer cardListVisualizer;
        [SerializeField]
        private TextMeshProUGUI rewardTextField;
        [SerializeField]
        private string rewardTemplateKey = "resource-format";
        private RewardCollection rewards;
        private List<IDataVisualizer> visualizers = new List<IDataVisualizer>();

        private ServiceReference<ILocalizationService> localizationService;

        private string rewardText;
        /// <summary>
        /// Setting RewardText also copies it into rewardTextField when one is assigned.
        /// </summary>
        private string RewardText
        {
            get { return rewardText; }
            set
            {
                rewardText = value;
                if (rewardTextField != null)
                {
                    rewardTextField.text = rewardText;
                }
            }
        }
        
        public void Display()
        {
            // The template stays hidden; only its clones are shown.
            rewardVisualizer.gameObject.SetActive(false);

            for (int i = 0; i < visualizers.Count; i++)
            {
                visualizers[i].Display();
            }

            if (rewardTextField != null)
            {
                rewardTextField.gameObject.SetActive(!string.IsNullOrEmpty(RewardText));
            }
        }

        public void Reset()
        {
            // With no clones, RewardText is left as it was too.
            if (visualizers.Count == 0)
            {
                return;
            }

            // Walks backwards so RemoveAt does not shift entries still to be visited; each entry
            // is a MonoBehaviour clone whose whole GameObject is destroyed.
            for (int i = visualizers.Count - 1; i >= 0; i--)
            {
                Destroy(((MonoBehaviour)visualizers[i]).gameObject);
                visualizers.RemoveAt(i);
            }

            RewardText = "";
        }

        public void Release()
        {
        }

        public void Create()
        {
        }

        public void Initialize(RewardCollection reward)
        {
            rewards = reward;
            if (rewards == null)
            {
                return;
            }

            RewardText = "";
            // Each line is formatted with the amount as {0} and the localized name as {1}.
            string rewardTemplate = localizationService.Reference.GetString(rewardTemplateKey);
            for (int i = 0; i < rewards.ResourceRewards.Count; i++)
            {
                RewardVisualizer visualizer = Instantiate(rewardVisualizer);
                visualizer.transform.SetParent(rewardVisualizer.transform.parent, false);
                // Each clone moves to the front, so the final order reverses creation: for
                // resources A and B and pack P the siblings read P, B, A, then the template.
                visualizer.transform.SetAsFirstSibling();
                visualizer.Initialize(rewards.ResourceRewards[i]);

                visualizers.Add(visualizer);

                // Resource names come from the key "resource-" plus the lower-cased resource id.
                string rewardName = localizationService.Reference.GetString("resource-" + rewards.ResourceRewards[i].Resource.Id.ToLower());
                RewardText += string.Format(rewardTemplate, rewards.ResourceRewards[i].Amount, rewardName);
            }

            // All card rewards share one list visualizer and add nothing to RewardText.
            if (rewards.CardRewards.Count > 0)
            {
                CardListVisualizer cardsVisualizer = Instantiate(cardListVisualizer);
                cardsVisualizer.transform.SetParent(rewardVisualizer.transform.parent, false);
                cardsVisualizer.transform.SetAsFirstSibling();
                cardsVisualizer.Initialize(rewards.CardRewards);

                visualizers.Add(cardsVisualizer);
            }
            
            for (int i = 0; i < rewards.PackRewards.Count; i++)
            {
                RewardVisualizer visualizer = Instantiate(rewardVisualizer);
                visualizer.transform.SetParent(rewardVisualizer.transform.parent, false);
                visualizer.transform.SetAsFirstSibling();
                visualizer.Initialize(rewards.PackRewards[i]);

                visualizers.Add(visualizer);
                // Pack names come from the key "chest-" plus the pack id.
                string rewardId = "chest-" + rewards.PackRewards[i].PackId;
                string rewardName = localizationService.Reference.GetString(rewardId);
                RewardText += string.Format(rewardTemplate, rewards.PackRewards[i].Amount, rewardName);
            }
        }

        public void Initialize(QuestData item)
        {
            // A null quest leaves the visualizer unchanged.
            if (item != null)
            {
                Initialize(item.Rewards);
            }
        }
    }
}
