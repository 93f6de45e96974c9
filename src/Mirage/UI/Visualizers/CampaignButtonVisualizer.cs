/*
 * Renders one campaign stage as a clickable button. OnInitialize subscribes to language changes,
 * wires the button click and initializes the reward display. OnDisplay sets interactivity, the
 * label, the tint and the status icons from the stage's progress and the campaign service's
 * selected group. Clicks go out through OnCampaignButtonClickEvent with the stage. OnReset undoes
 * those subscriptions, resets the rewards and destroys the game object, so an instance is not
 * reused after a reset.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Campaign;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
	public class CampaignButtonVisualizer : DataVisualizer<CampaignStage>
	{
		
		private ServiceReference<CampaignService> campaignService = new ServiceReference<CampaignService>();


		/// <summary>
		/// Raised with the current stage only from the button's click, which cannot fire while the
		/// stage is locked; cleared in OnReset.
		/// </summary>
		public System.Action<CampaignStage> OnCampaignButtonClickEvent;

		/// <summary>
		/// Tint per group id; each display compares these ids with the selected group's id.
		/// </summary>
		[SerializeField]
		private ColorForId[] colors;
		
		[SerializeField]
		private Color lockedColor;
		
		[SerializeField]
		private TextMeshProUGUI nameText;
		
		[SerializeField]
		private Image checkmark;
		
		[SerializeField]
		private Image highlight;
		
		[SerializeField]
		private Image locked;
		
		[SerializeField]
		private RewardCollectionVisualizer rewardVisualizer;
		
		[SerializeField]
		private Button button;
		
		[SerializeField]
		private CanvasGroup canvasGroup;
		
		/// <summary>
		/// Prepended to the stage Id to build the localization key for the name label.
		/// </summary>
		[SerializeField]
		private string localizationPrefix;

		private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();


		protected override void OnInitialize(CampaignStage campaignButtonData)
		{
			// OnReset removes this handler, so later language changes do not redraw a destroyed
			// button.
			localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;
			button.onClick.AddListener(DispatchOnCampaignButtonClickEvent);
			rewardVisualizer.Initialize(campaignButtonData.Reward);
		}

		protected override void OnDisplay()
		{
			button.interactable = Item.Progress != Progress.Locked;
			nameText.text = localization.Reference.GetString(localizationPrefix + Item.Id);
			// If several entries share the selected id, the last one wins; if none match, the
			// previous tint stays.
			for (int i = 0; i < this.colors.Length; i++)
			{
				if (this.colors[i].id == campaignService.Reference.SelectedGroup.Id) {
					button.targetGraphic.color = this.colors[i].color;
				}
			}
			checkmark.gameObject.SetActive(Item.Progress == Progress.Completed);
			highlight.gameObject.SetActive(Item.Progress == Progress.Available);
			locked.gameObject.SetActive(Item.Progress == Progress.Locked);
			// Locked stages are drawn at half opacity as well as being non-interactable.
			canvasGroup.alpha = Item.Progress == Progress.Locked ? 0.5f : 1f;
			rewardVisualizer.Display();
		}

		public void TransitionIn(float delay = 0f)
		{
			// From() makes the group start at alpha 0 and fade up to its current alpha over 0.5 s
			// after the delay.
			canvasGroup.DOFade(0, 0.5f).SetDelay(delay).From<Tweener>();
		}

		protected override void OnReset()
		{
			localization.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
			OnCampaignButtonClickEvent = null;
			button.onClick.RemoveAllListeners();

			rewardVisualizer.Reset();

			// The object is destroyed as part of resetting.
			Destroy(gameObject);
		}

		/// <summary>
		/// Any language change redraws the whole button so the name picks up the new string.
		/// </summary>
		private void OnLanguageChanged(ILocalizationService obj)
		{
			Display();
		}

		private void DispatchOnCampaignButtonClickEvent()
		{
			if (OnCampaignButtonClickEvent != null)
				OnCampaignButtonClickEvent(Item);
		}

	}
}
