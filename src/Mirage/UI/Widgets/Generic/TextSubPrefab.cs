/*
 * A SubPrefab of TextPrefab that pushes its serialized text, unlocalized, into the instance when
 * instantiated.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class TextSubPrefab : SubPrefab<TextPrefab> {

		[SerializeField]
		string text;
		
		public override void OnInstantiate()
		{
			Instance.SetText(text);
		}
	}
}
