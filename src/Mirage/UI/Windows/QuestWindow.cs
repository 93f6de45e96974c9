/*
 * Lists the player's quests and a reset countdown. Each show rebuilds the quest list and
 * subscribes to quest updates and to reward messages from the multiplayer listener. Hiding
 * unsubscribes both, so these events reach the window only while it is shown. Rewards received
 * while the window is open are shown as a ProgressReward, and Update refreshes the countdown label
 * every frame.
 */
namespace Pelsara.Mirage.UI.Windows
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Framework.Core;
  using Framework.Localization;
  using Framework.UserInterface;
  using Mirage.Multiplayer;
  using Mirage.Quest;
  using Mirage.UI.Visualizers;
  using TMPro;
  using UI.Windows.RewardDisplay;
  using UnityEngine;
  using UnityEngine.UI;
  using Widgets.Buttons;

  [Framework.TweakPanel.TweakableClass("General")]
  public class QuestWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnWindowHide, IOnBackButtonPressed
  {
    private ServiceLocator.ServiceReference<QuestService> questService;
    private ServiceLocator.ServiceReference<MultiplayerService> multiplayerService;
    private ServiceLocator.ServiceReference<ILocalizationService> localization;

    [SerializeField] private LayoutGroup questLayout;
    [SerializeField] private GameObject questVisualizer;
    [SerializeField] private TextMeshProUGUI timerText;
    [SerializeField] private TextButtonSubPrefab backButton;
    [SerializeField, Tooltip("IDs that should prevent the timer from showing")] private string[] timerFilterIDs;

    public void OnWindowInitialized(Window window)
    {
      backButton.Instance.Button.onClick.AddListener(() =>
      {
        windowService.Reference.Open(WindowID.MainMenuWindow);
      });
    }

    public void OnWindowShow()
    {
      Populate();
      // Kept hidden until Update finds a positive time left before the reset.
      timerText.gameObject.SetActive(false);
      multiplayerService.Reference.GetListener<QuestRewardListener>().AddCallback(OnReceiveRewards);
      questService.Reference.OnQuestsUpdatedEvent += OnQuestsUpdated;
    }

    public void OnWindowHide()
    {
      multiplayerService.Reference.GetListener<QuestRewardListener>().RemoveCallback(OnReceiveRewards);
      questService.Reference.OnQuestsUpdatedEvent -= OnQuestsUpdated;
    }

    private void OnReceiveRewards(Multiplayer.UserDataUpdate obj)
    {
      var reward = new ProgressReward(obj.Rewards);

      reward.Show();
    }

    private void Populate()
    {
      // The quest list comes from GetQuests, which may contain null entries for empty slots.
      questLayout.Update<QuestData, QuestVisualizer>(GetQuests(), questVisualizer, null, null, true);
    }

    private List<QuestData> GetQuests()
    {
      var quests = new List<QuestData>(questService.Reference.GetQuests());

      // Pads the list with nulls up to three entries; one quest gives [quest, null, null], while
      // five quests stay at five.
      while (quests.Count < 3)
        quests.Add(null);

      return quests;
    }

    private void OnQuestsUpdated()
    {
      Populate();
    }

    private void Update()
    {
      TimeSpan timer = questService.Reference.GetResetTimespan();
      // Shown only while time remains before the reset.
      timerText.gameObject.SetActive(timer.TotalSeconds > 0.00);
      string labelKey = "quests_reset_";
      // Hours is the hour component, not the total: 2h 15m uses the hour key with 2, 45m uses the
      // minute key with 45, and 1 day 0h 30m takes the minute branch with 1470.
      if (timer.Hours > 0)
      {
        labelKey += "hour";
        timerText.text = string.Format(localization.Reference.GetString(labelKey), (int) Math.Floor(timer.TotalHours));
        return;
      }

      labelKey += "minute";
      timerText.text = string.Format(localization.Reference.GetString(labelKey), (int) Math.Floor(timer.TotalMinutes));
    }

    /// <summary>
    /// Tweak panel action that shows the rewards of the first quest in QuestData as if they had
    /// just been received.
    /// </summary>
    [Framework.TweakPanel.TweakAction]
    public void FakeRewardQuest0()
    {
      var reward = new ProgressReward(questService.Reference.QuestData.FirstOrDefault().Rewards);

      reward.Show();
    }

    public void OnBackButtonPressed()
    {
      backButton.Instance.Button.onClick.Invoke();
    }
  }
}
