/*
 * Applies resolution changes through a coroutine and raises ResolutionChanged when the change is
 * done. A width or height of zero is logged and ignored. SetFullScreen keeps the current size and
 * changes only the fullscreen mode.
 */
using System;
using System.Collections;
using UnityEngine;
using static Pelsara.Mirage.Graphics.RenderTextureRefresh;

namespace Pelsara.Mirage.Graphics
{
	public class ResolutionService : MonoBehaviour
	{
		public event Action ResolutionChanged;

		public void ChangeResolutionTo(int width, int height, bool fullScreen)
		{
			if(width == 0 || height == 0)
			{
				Debug.LogErrorFormat("Chose invalid resolution {0}. Falling back to {1}.", width + ":" + height, Screen.currentResolution);
				return;
			}
			Debug.Log("SetResolution first time to " + width + "x" + height + "    fullscreen  =" + fullScreen);
			this.StartCoroutine(this.SlowResolutionChange(width, height, fullScreen));
		}

		private IEnumerator SlowResolutionChange(int width, int height, bool fullScreen)
		{
			// Screen.SetResolution is called at the end of the frame, not at the moment of the
			// request.
			yield return new WaitForEndOfFrame();

			Debug.Log("SetResolution actual to " + width + "x" + height + "    fullscreen  =" + fullScreen);
			Screen.SetResolution(width, height, fullScreen);

			// Listeners are notified only 0.2 seconds after SetResolution, not in the same frame.
			yield return new WaitForSeconds(0.2f);
			Debug.Log("before ResolutionChanged");
			if(this.ResolutionChanged != null)
			{
				this.ResolutionChanged();
			}
			Debug.Log("after ResolutionChanged");
			yield return null;
		}

		public void SetFullScreen(bool fullScreen)
		{
			// Screen.width and Screen.height give the current window size, so only the fullscreen
			// flag changes.
			var width = Screen.width;
			var height = Screen.height;
			Debug.Log("Setting full screen to " + fullScreen);
			this.ChangeResolutionTo(width, height, fullScreen);
		}
	}
}
