/*
 * Serializable list of orientation-aware tutorial sets. Indexing returns the tutorial for the
 * current orientation, and Length is the array size.
 */
using System;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    [Serializable]
    public class TutorialCollectionBase
    {
        
    }

    [Serializable]
    public class TutorialCollection<T,U> : TutorialCollectionBase
        where T : TutorialBase
        where U : OrientationTutorials<T>
    {
        [SerializeField]
        private U[] collection;

        public int Length
        {
            get { return collection.Length; }
        }

        public T this[int index]
        {
            get { return collection[index].GetTutorialForCurrentOrientation(); }
        }
    }
}
