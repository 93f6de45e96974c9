using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// The crystals of the Gift of the Wise effect.
    /// </summary>
    public class GiftOfTheWiseAbilityEffect : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] crystals;

        /// <summary>
        /// Shows the first amount crystals, hides the rest, and returns the ones shown.
        /// </summary>
        public GameObject[] SetCrystalsActive(int amount)
        {
            for (int i = 0; i < crystals.Length; i++)
            {
                crystals[i].SetActive(i < amount);
            }
            return crystals.Take(amount).ToArray();
        }
    }
}
