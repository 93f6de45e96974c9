/*
 * Writes a given string into its TextMeshProUGUI field.
 */
using Pelsara.Framework.SubPrefab;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class TextPrefab : MonoBehaviour 
	{
		[SerializeField] private TextMeshProUGUI text;
		
		public void SetText(string text)
		{
			this.text.text = text;
		}
	}
}
