/*
 * Reveals a fixed row of scene objects in array order as reward units come in, each popping in
 * from zero scale after the one before. shownCount marks the next hidden object: adding advances
 * it, disabling resets it, and moving shifts only the shown objects.
 */
using DG.Tweening;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    /// <summary>
    /// A pile of reward objects (coins, gems, wildcards): each unit added shows one more object,
    /// one after another, until the pile is full.
    /// </summary>
    public class RewardStackGUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] stackObjects;

        [SerializeField]
        private float dropInterval = 0.05f;

        private int shownCount;

        public void AddStackObjects(int amount)
        {
            // Caps at the room left: with 10 objects, 8 shown and amount 5, only 2 appear.
            int count = Mathf.Min(amount, stackObjects.Length - shownCount);
            for (int i = 0; i < count; i++)
            {
                GameObject stackObject = stackObjects[shownCount + i];
                stackObject.SetActive(true);
                // From() grows the object from zero to its set scale, and the delay staggers the
                // objects by one interval each.
                stackObject.transform.DOScale(Vector3.zero, dropInterval).SetDelay(i * dropInterval).From();
            }

            shownCount += count;
        }

        public void DisableAllStackObjects()
        {
            foreach (GameObject stackObject in stackObjects)
            {
                stackObject.SetActive(false);
            }

            shownCount = 0;
        }

        public float CalculateAnimationDuration(int amount)
        {
            return Mathf.Min(amount, stackObjects.Length) * dropInterval;
        }

        public void MoveObjects(float xOffset, float duration)
        {
            for (int i = 0; i < shownCount; i++)
            {
                Transform stackObject = stackObjects[i].transform;
                stackObject.DOLocalMoveX(stackObject.localPosition.x + xOffset, duration);
            }
        }
    }
}
