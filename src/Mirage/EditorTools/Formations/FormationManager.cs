/*
 * Builds formations from the scene hierarchy and turns them into unit offsets. On Awake it takes
 * the static Instance and scans its children: each child Formation lists its own children as
 * slots, so the child at index n serves a strength of n+1. Callers then ask for one slot's offset
 * or a whole formation, with z mirrored for the remote player and optionally sorted by a direction
 * mapped to a SortingOrder. The same ordering can sort any MonoBehaviours by world position.
 */
namespace Pelsara.Mirage.EditorTools.Formations
{
	using Configs.Players;

	using System.Collections.Generic;

	using UnityEngine;

	using Vector3 = UnityEngine.Vector3;

	public class FormationManager : MonoBehaviour
	{
		private List<Formation> formationsList = new List<Formation>();

		private bool useDefaults = true;
		public IntVector2 MaxFormationSize = new IntVector2(3, 3);

		public List<Formation> FormationsList => this.formationsList;
		public bool            UseDefaults    { get { return this.useDefaults; } set { this.useDefaults = value; } }

		public static FormationManager Instance;

		public enum SortingOrder
		{
			None,
			BackToFront,
			FrontToBack,
			LeftToRight,
			RightToLeft,
		}

		private Object objectToSpawn;

		private Vector2 tileSize = Vector2.one;

		public Object ObjectToSpawn { get { return this.objectToSpawn; } set { this.objectToSpawn = value; } }
		public Vector2 TileSize     { get { return this.tileSize; }      set { this.tileSize = value; } }

		private void Awake()
		{
			// Whichever FormationManager wakes last holds the static Instance.
			FormationManager.Instance = this;
			this.SetAllPositionValue();
		}

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.white;
			Gizmos.DrawWireCube(Vector3.zero, new Vector3(this.tileSize.x, 0, this.tileSize.y));
		}

		public void SetAllPositionValue()
		{
			this.FormationsList.Clear();

			for (int i = 0; i < this.transform.childCount; i++)
			{
				// Every direct child needs a Formation component, and child order decides which
				// strength each formation serves.
				Formation formation = this.transform.GetChild(i).GetComponent<Formation>();

				formation.FormationPositions.Clear();

				this.FormationsList.Add(formation);

				for (int j = 0; j < formation.transform.childCount; j++)
				{
					formation.FormationPositions.Add(formation.transform.GetChild(j));
				}
			}
		}

		public Vector3 GetPositionFromFormation(int currentStrength, int unitIndex, PlayerType playerType)
		{
			// Strength is 1-based, so strength 3 reads FormationsList[2]; unitIndex must stay
			// below that formation's slot count. The offset is local to the formation object.
			Vector3 formationOffset = this.FormationsList[currentStrength - 1].FormationPositions[unitIndex].localPosition;

			if (playerType == PlayerType.RemotePlayer)
			{
				// Mirrors the layout front to back, e.g. (1, 0, 2) becomes (1, 0, -2).
				formationOffset.z = -formationOffset.z;
			}

			return formationOffset;
		}

		public List<Vector3> GetFormation(int currentStrength, PlayerType playerType, Vector3 direction)
		{
			return this.GetFormation(currentStrength, playerType, GetOrderByDirection(direction));
		}

		public List<Vector3> GetFormation(int currentStrength, PlayerType playerType, SortingOrder order)
		{
			List<Vector3> formation = new List<Vector3>();

			for (int i = 0; i < currentStrength; i++)
			{
				formation.Add(this.GetPositionFromFormation(currentStrength, i, playerType));
			}

			if (order == SortingOrder.None)
			{
				return formation;
			}

			// Sorting is skipped for None because its comparer returns 0 for every pair.
			formation.Sort((c1, c2) => { return CompareFormation(order, c1, c2); });

			return formation;
		}

		public static List<T> SortObjects<T>(List<T> objectsToOrder, Vector3 direction) where T : MonoBehaviour
		{
			return SortObjects(objectsToOrder, GetOrderByDirection(direction));
		}

		public static List<T> SortObjects<T>(List<T> objectsToOrder, SortingOrder order) where T : MonoBehaviour
		{
			// Sorts the passed list in place by world position and returns that same list.
			objectsToOrder.Sort((c1, c2) => { return CompareFormation(order, c1.transform.position, c2.transform.position); });

			return objectsToOrder;
		}

		// We use this to sort formation. We add the two compared value (Z, X) into a ser of number
		// then we compare them by their type of positioning
		private static int CompareFormation(SortingOrder order, Vector3 c1, Vector3 c2)
		{
			switch (order)
			{
				// Weighting one axis by 1000 makes it dominate while the other axis differs by
				// less than 1000: (5,0,0) keys to 5 and (0,0,1) to 1000. BackToFront sorts these
				// keys descending, so higher z comes first.
				case SortingOrder.BackToFront: { return -(c1.z * 1000 + c1.x).CompareTo(c2.z * 1000 + c2.x); }
				case SortingOrder.FrontToBack: { return (c1.z * 1000 + c1.x).CompareTo(c2.z * 1000 + c2.x); }
				// LeftToRight sorts the x-weighted key descending, so larger x comes first;
				// RightToLeft ascends.
				case SortingOrder.LeftToRight: { return -(c1.x * 1000 + c1.z).CompareTo(c2.x * 1000 + c2.z); }
				case SortingOrder.RightToLeft: { return (c1.x * 1000 + c1.z).CompareTo(c2.x * 1000 + c2.z); }
				case SortingOrder.None:
				default:
				{
					return 0;
				}
			}
		}

		public static SortingOrder GetOrderByDirection(Vector3 direction)
		{
			// x is tested before z, so (1, 0, 1) gives LeftToRight; only components near exactly
			// ±1 count, so a normalized diagonal like (0.707, 0, 0.707) gives None.
			if (Mathf.Approximately(direction.x, 1)) { return SortingOrder.LeftToRight; }
			if (Mathf.Approximately(direction.x, -1)) { return SortingOrder.RightToLeft; }
			if (Mathf.Approximately(direction.z, 1)) { return SortingOrder.BackToFront; }
			if (Mathf.Approximately(direction.z, -1)) { return SortingOrder.FrontToBack; }

			return SortingOrder.None;
		}
	}
}
