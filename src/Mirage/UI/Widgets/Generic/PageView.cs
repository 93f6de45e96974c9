/*
 * Hosts horizontally swiped pages by borrowing a PageViewRenderer from the pool, and can show a
 * row of page ticks with a marker on the selected page. Initialize must run first: it spawns the
 * renderer, fits it to this RectTransform and subscribes the tick update to the renderer's
 * page-change event. Every other member works through that renderer. CreatePages sizes the tick
 * row and asks the renderer to build the pages. Cleanup hides the current page, unsubscribes and
 * returns the renderer to the pool.
 */
using DG.Tweening;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Pooling;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class PageView : MonoBehaviour, IOnWindowFocus, IOnWindowShow, IOnWindowHide
    {
        [SerializeField]
        private bool useTicks = true;
        /// <summary>
        /// Tick images spawned from the pool by cloning emptyPageTick, one per page.
        /// </summary>
        private List<Image> pageTicks = new List<Image>();

        private PageViewRenderer pageViewRenderer = null;
        public PageViewRenderer Renderer
        {
            get
            {
                return pageViewRenderer;
            }
        }

        [SerializeField]
        private Image emptyPageTick;
        /// <summary>
        /// Marker that is reparented onto the tick of the selected page.
        /// </summary>
        [SerializeField]
        private Transform activePageTick;

        [SerializeField]
        private bool DisableSwipe;

        public void Initialize()
        {
            var poolMember = Pelsara.Pooling.SimplePool.SpawnType(UIPoolDataItem.PageView);
            pageViewRenderer = poolMember.GetComponent<PageViewRenderer>();
            pageViewRenderer.SetTransform(GetComponent<RectTransform>());

            if(DisableSwipe)
            {
                pageViewRenderer.DisableSwipe();
            }

            if(useTicks)
            {
                // Removed again in Cleanup before the renderer goes back to the pool.
                pageViewRenderer.OnSelectedPageChanged += UpdatePageTicks;
            }
        }

        private void UpdatePageTicks(int index)
        {
            // Clamped so a selection event that arrives before the ticks exist does not index out
            // of range. With zero ticks there is nothing to mark, so the marker is hidden.
            if(pageTicks.Count == 0)
            {
                activePageTick.gameObject.SetActive(false);
                return;
            }
            index = Mathf.Clamp(index, 0, pageTicks.Count - 1);
            activePageTick.gameObject.SetActive(true);
            activePageTick.SetParent(pageTicks[index].transform, false);
            activePageTick.transform.localPosition = Vector3.zero;
            activePageTick.DOKill(true);
            activePageTick.localScale = Vector3.zero;
            activePageTick.DOScale(1, .25f);
        }

        public T[] CreatePages<T>(int numberOfPages, Page pagePrefab) where T : Page
        {
            if(useTicks)
            {
                // The marker is detached first because it may sit under a tick that the next loop
                // despawns. For example, with 5 ticks and 3 pages, ticks 4 and 3 are despawned;
                // with 2 ticks and 3 pages, one clone is added.
                activePageTick.SetParent(null, false);

                for(int i = pageTicks.Count - 1; i >= numberOfPages; i--)
                {
                    Pelsara.Pooling.SimplePool.Despawn(pageTicks[i].gameObject);
                    pageTicks.RemoveAt(i);
                }

                for(int i = pageTicks.Count; i < numberOfPages; i++)
                {
                    var clone = Pelsara.Pooling.SimplePool.Spawn(emptyPageTick.gameObject)
                        .GetComponent<Image>();
                    clone.gameObject.SetActive(true);
                    clone.transform.SetParent(emptyPageTick.transform.parent, false);
                    pageTicks.Add(clone);
                }

                activePageTick.SetAsLastSibling();
                UpdatePageTicks(pageViewRenderer.SelectedPage);
            }

            return pageViewRenderer.CreatePages<T>(numberOfPages, pagePrefab);
        }

        /// <summary>
        /// This overload leaves the tick row untouched.
        /// </summary>
        public T[] CreatePages<T>(T[] pagePrefabs) where T : Page
        {
            return pageViewRenderer.CreatePages<T>(pagePrefabs);
        }

        public void Cleanup()
        {
            pageViewRenderer.CurrentPage.Hide();
            pageViewRenderer.OnSelectedPageChanged -= UpdatePageTicks;
            Pelsara.Pooling.SimplePool.Despawn(pageViewRenderer.gameObject);
            // Clearing the reference turns the window show, hide and focus callbacks into no-ops
            // until Initialize runs again.
            pageViewRenderer = null;
        }

        /// <summary>
        /// Forwards focus to every IOnWindowFocus under the renderer, inactive ones included, so
        /// pages not currently shown also receive it.
        /// </summary>
        public void OnWindowFocus()
        {
            if(pageViewRenderer == null)
            {
                return;
            }

            // Trigger window focused on all pages within this page view
            foreach(IOnWindowFocus onWindowFocus in pageViewRenderer.GetComponentsInChildren<IOnWindowFocus>(true))
            {
                onWindowFocus.OnWindowFocus();
            }
        }

        public void OnWindowHide()
        {
            if(pageViewRenderer == null)
            {
                return;
            }

            pageViewRenderer.CurrentPage.Hide();
        }

        public void OnWindowShow()
        {
            if(pageViewRenderer == null)
            {
                return;
            }

            pageViewRenderer.CurrentPage.Show();
        }
    }
}
