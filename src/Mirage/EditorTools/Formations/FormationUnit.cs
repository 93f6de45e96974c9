/*
 * Stores a unit's index and draws a small yellow sphere gizmo at its position.
 */
namespace Pelsara.Mirage.EditorTools.Formations
{
	using UnityEngine;

	public class FormationUnit : MonoBehaviour
	{
		private int index;

		public int Index { get { return this.index; } set { this.index = value; } }

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(this.transform.position, 0.1f);
		}
	}
}
