/*
 * Keeps a list of TrophyIndicator pips for a trophy bar, starting from the object's first child.
 * That child is picked up when the window initializes and must be there before SetTrophies runs.
 * SetTrophies resizes the list by cloning or destroying pips, then sets each one's colour and
 * filled state. After that, activeTrophies acts as a cursor that GainTrophy, LoseTrophy and
 * GainBonusTrophy move while triggering the pip animations.
 */
using Pelsara.Framework.UserInterface;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
    // ======================================================================== //


    public class TrophyBar : MonoBehaviour, IOnWindowInitialized
    {
        public int numberOfTrophies;

        private List<TrophyIndicator> trophyIndicators = new List<TrophyIndicator>();

        private int trophyCount;
        private int activeTrophies;
        private Color color;


        // ---------------------------------------------------------------------------------- //


        public void OnWindowInitialized(Window window)
        {
            trophyIndicators.Add(transform.GetChild(0).GetComponent<TrophyIndicator>());
        }

        public void SetColor(Color color)
        {
            this.color = color;

            for(int i = 0; i < trophyIndicators.Count; i++)
            {
                trophyIndicators[i].SetColor(color);
            }
        }

        public void SetTrophies(int activeTrophies, int trophyCount)
        {
            this.activeTrophies = activeTrophies;
            this.trophyCount = trophyCount;
            // Done before cloning so clones made from indicator 0 copy its active state.
            trophyIndicators[0].gameObject.SetActive(trophyCount > 0);

            // Example: with 3 pips, SetTrophies(1, 5) clones 2 more, then fills pip 0 and resets
            // pips 1 to 4.
            if(trophyCount > trophyIndicators.Count)
            {
                var difference = this.trophyCount - trophyIndicators.Count;
                for(int i = 0; i < difference; i++)
                {
                    var newTrophy = Instantiate(trophyIndicators[0]);
                    trophyIndicators.Add(newTrophy);

                    newTrophy.transform.SetParent(transform, false);
                    newTrophy.SetColor(color);
                }
            }
            else if(trophyCount < trophyIndicators.Count)
            {
                // Extra indicators are removed from the front. The last one is kept, hidden when the
                // count is zero, as the template for later clones.
                while(trophyCount < trophyIndicators.Count && trophyIndicators.Count > 1)
                {
                    var trophyindicator = trophyIndicators[0];
                    trophyIndicators.RemoveAt(0);

                    Destroy(trophyindicator.gameObject);
                }
            }

            for(int i = 0; i < trophyIndicators.Count; i++)
            {
                trophyIndicators[i].SetColor(color);
                trophyIndicators[i].SetTrophy(i < activeTrophies);
            }
        }

        /// <summary>
        /// Animates the pip at the cursor, then advances it; after SetTrophies(2, 5), GainTrophy
        /// plays on pip 2 and moves the cursor to 3. The cursor moves even when out of range, where
        /// no pip is animated.
        /// </summary>
        public void GainTrophy()
        {
            if(activeTrophies > -1 && activeTrophies < trophyIndicators.Count)
            {
                trophyIndicators[activeTrophies].GainTrophy();
            }

            activeTrophies++;
        }

        /// <summary>
        /// Steps the cursor back first, so it undoes the latest GainTrophy on the same pip.
        /// </summary>
        public void LoseTrophy()
        {
            activeTrophies--;

            if(activeTrophies > -1 && activeTrophies < trophyIndicators.Count)
            {
                trophyIndicators[activeTrophies].LoseTrophy();
            }
        }

        public void GainBonusTrophy()
        {
            if(activeTrophies > -1 && activeTrophies < trophyIndicators.Count)
            {
                trophyIndicators[activeTrophies].GainBonusTrophy();
            }

            activeTrophies++;
        }
    }


    // ======================================================================== //
}
