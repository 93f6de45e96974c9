/*
 * Shows a server-supplied image message a limited number of times per message id and returns a
 * promise that settles when the user dismisses it. The static Show skips the message entirely when
 * the credential store was newly generated. Otherwise Display checks and bumps a per-id counter in
 * PlayerPrefs, downloads the image, wires the button chosen by the click type, opens the window,
 * and closes it once the promise settles.
 */
using System.Collections;
using Promises;
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Pangaea.Client;
using Pelsara.Pangaea.Client.Authentication;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	public class UpdateMessageWindow : Window
	{
		[SerializeField]
		private Image image;

		[SerializeField]
		private Button backgroundButton;

		[SerializeField]
		private Button continueButton;

		private const string MESSAGE_KEY = "MIRAGE_MESSAGE_{0}";

		public static IPromise Show(MessageData messageData)
		{
			if (CredentialStoreFactory.GetStore().WasNewlyGenerated)
			{
				return Promise.Resolved();
			}
			return ServiceLocator.Service<IWindowService>.Instance.GetWindow<UpdateMessageWindow>().Display(messageData);
		}

		/// <summary>
		/// Downloads the image and sets it as a sprite pivoted at the texture's centre. On failure
		/// it only logs the error and leaves the current sprite in place, and the routine still
		/// completes.
		/// </summary>
		private IEnumerator LoadImage(string url)
		{
			using (WWW www = new WWW(url))
			{
				yield return www;

				Texture2D texture = www.texture;
				if (www.texture == null)
				{
					Debug.LogError("url = " + url + "  error = " + www.error);
					Debug.LogError("image possibly too big in dimensions or filesize");
				}
				else
				{
					Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(texture.width * 0.5f, texture.height * 0.5f));
					this.image.sprite = sprite;
					this.image.preserveAspect = true;
				}
			}
		}

		public IPromise Display(MessageData messageData)
		{
			// Counts how often this message id has been shown. For example, with count 3 and a
			// stored value of 2, the message is shown and 3 is stored, so the next call resolves
			// at once.
			int num = PlayerPrefs.GetInt(string.Format("MIRAGE_MESSAGE_{0}", messageData.id), 0);
			if (num >= messageData.count)
			{
				return Promise.Resolved();
			}
			// The counter is bumped before the image loads, so a failed download still uses up one
			// showing.
			PlayerPrefs.SetInt(string.Format("MIRAGE_MESSAGE_{0}", messageData.id), num + 1);
			return Promise.Routine(LoadImage(messageData.img)).Then(delegate
			{
				Promise promise = new Promise();
				// With the Button click type only the continue button dismisses the message. With
				// Anywhere the background button does instead. Old listeners are cleared first so
				// earlier displays cannot resolve this promise.
				continueButton.gameObject.SetActive(messageData.clickType == MessageClickType.Button);
				continueButton.onClick.RemoveAllListeners();
				continueButton.onClick.AddListener(delegate
				{
					promise.Resolve();
				});
				backgroundButton.interactable = (messageData.clickType == MessageClickType.Anywhere);
				backgroundButton.onClick.RemoveAllListeners();
				backgroundButton.onClick.AddListener(delegate
				{
					promise.Resolve();
				});
				Open();
				// Closes the window whether the promise resolves or is rejected.
				return promise.Then(delegate
				{
					Close();
				}).Catch(delegate
				{
					Close();
				});
			});
		}
	}
}
