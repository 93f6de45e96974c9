using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// The crystals of the Gift of the Wise effect, one child each.
    /// </summary>
    public class GiftOfTheWiseAbilityEffect : MonoBehaviour
    {
        /// <summary>
        /// Shows the first amount crystals, hides the rest, and returns the ones shown.
        /// </summary>
        public GameObject[] SetCrystalsActive(int amount)
        {
            var crystals = new List<GameObject>();
            for (int i = 0; i < transform.childCount; i++)
            {
                var crystal = transform.GetChild(i).gameObject;
                crystal.SetActive(i < amount);
                if (i < amount)
                {
                    crystals.Add(crystal);
                }
            }
            return crystals.ToArray();
        }
    }
}
