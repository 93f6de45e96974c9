/*
 * Holds one formation's slot transforms; FormationManager clears and refills this list from the
 * object's children.
 */
namespace Pelsara.Mirage.EditorTools.Formations
{
	using System.Collections.Generic;

	using UnityEngine;

	public class Formation : MonoBehaviour
	{
		private List<Transform> formationPositions = new List<Transform>();

		public List<Transform> FormationPositions => this.formationPositions;
	}
}
