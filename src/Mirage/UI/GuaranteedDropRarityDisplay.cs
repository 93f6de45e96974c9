/*
 * Serializable holder that groups the text, object and image for one guaranteed-rarity entry so
 * they can be assigned in the inspector.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI
{
	[Serializable]
	public class GuaranteedDropRarityDisplay
	{
		public TextMeshProUGUI amountText = null;
		public GameObject gameObject = null;
		public Image sprite = null;
	}
}
