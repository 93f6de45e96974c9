/*
 * Base for UI buttons that wire their Button click to an abstract OnClick and unhook it on
 * destroy.
 */
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.GameActivities
{
	[RequireComponent(typeof(Button))]
	public abstract class GameActivitiesButtonBase: MonoBehaviour
	{
		private Button button;

		protected abstract void OnClick();

		private void Awake()
		{
			this.button = this.GetComponent<Button>();
			// The listener is added in Awake, so subclasses only implement OnClick.
			this.button.onClick.AddListener(this.OnClick);
		}

		private void OnDestroy()
		{
			this.button.onClick.RemoveListener(this.OnClick);
		}
	}
}
