/*
 * Shows the chest matching a reward context, waits for the player before opening it, plays
 * currency effects from it in reaction to a given reward GUI, and finally closes and hides it.
 * Chests are instantiated once at window init and looked up by database ID. ShowAndWaitForOpen
 * sets the shared controller field that ReactToGUI and HideEnumerator use, so those two do nothing
 * until a chest has been shown.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Audio;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer.Ranking;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	public class ChestRewardGUI : BaseRewardGUI, IOnWindowInitialized
	{
		[SerializeField] private Transform chestRoot;


		private Dictionary<string, ChestOpeningController> controllerById;
		private ChestOpeningController controller;

		[SerializeField] private float hideChestDelay = 0.5f;

		[Header("Sounds")]
		[SerializeField] private AudioGroup showSound;
		[SerializeField] private AudioGroup disappearSound;

		[Header("Currency effects")]
		[SerializeField] private GameObject coinEffectPrefab;
		[SerializeField] private GameObject rubyEffectPrefab;
		[SerializeField] private GameObject wildcardEffectPrefab;

		public ChestOpeningController Controller => controller;

		public override void OnWindowInitialized(Window window)
		{
			controllerById = new Dictionary<string, ChestOpeningController>();

			for (var i = 0; i < LeagueDataItem.Values.Count; i++)
			{
				var item = LeagueDataItem.Values[i];

				var obj = Instantiate(item.ChestPrefab, chestRoot);
				// Local transform is reset so each chest sits exactly at chestRoot.
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;

				// A repeated DatabaseID overwrites the earlier entry.
				controllerById[item.DatabaseID] = obj.GetComponent<ChestOpeningController>();
			}
		}

		public IEnumerator ShowAndWaitForOpen(string rewardContext)
		{
			// Throws KeyNotFoundException for an unknown context; the null check below only
			// catches a chest without a ChestOpeningController.
			controller = controllerById[rewardContext];

			if (controller == null)
			{
				yield break;
			}

			controller.gameObject.SetActive(true);

			showSound.PlayRandom();

			yield return controller.ShowEnumerator();

			yield return WaitForUserInput();

			yield return controller.OpenEnumerator();
		}

		public IEnumerator ReactToGUI(BaseRewardGUI gui)
		{
			if (controller == null)
			{
				yield break;
			}

			// Cards and packs emit with no prefab; any other GUI type gives no effect.
			if (gui is GemRewardGUI)
			{
				yield return StartCoroutine(controller.EmitCurrency(rubyEffectPrefab));

				yield break;
			}

			if (gui is WildcardRewardGUI)
			{
				yield return StartCoroutine(controller.EmitCurrency(wildcardEffectPrefab));

				yield break;
			}

			if (gui is GoldRewardGUI)
			{
				yield return StartCoroutine(controller.EmitCurrency(coinEffectPrefab));

				yield break;
			}

			if (gui is CardRewardGUI)
			{
				yield return StartCoroutine(controller.EmitCurrency(null));

				yield break;
			}

			if (gui is PackRewardGUI)
			{
				yield return StartCoroutine(controller.EmitCurrency(null));

				yield break;
			}
		}

		public override IEnumerator HideEnumerator()
		{
			if (controller == null)
			{
				yield break;
			}

			disappearSound.PlayRandom(0.6f);

			// The controller is kept after hiding, so a later ReactToGUI still targets this chest.
			yield return controller.CloseAndHideEnumerator();

			controller.gameObject.SetActive(false);
		}
	}
}
