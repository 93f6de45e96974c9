/*
 * Renders pages side by side and pans a dedicated UI camera across them. AddPage places page n at
 * x = n × pageDistance under dragTransform, and a page is shown by moving the camera to that x.
 * Dragging the background moves the camera with the pointer and keeps the last three horizontal
 * deltas. When the drag ends, their average chooses either a one-page swipe or a snap to the
 * nearest page. AnimateToPage then swaps the Active flags, hides the old page, shows the new one
 * and raises OnSelectedPageChanged. The pool drives setup through OnPool, OnSpawn and OnDespawn.
 */
using DG.Tweening;
using Pelsara.Framework.UserInterface;
using Pelsara.Pooling;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class PageViewRenderer : MonoBehaviour, IOnPool, IOnDespawn, IOnSpawn
    {
        private List<Page> activePages = new List<Page>();
        /// <summary>
        /// Index into activePages of the page the camera rests on.
        /// </summary>
        private int selectedPage = 0;

        /// <summary>
        /// Holds at most the three latest drag deltas in x, oldest first.
        /// </summary>
        private Queue<float> dragMomentumQueue = new Queue<float>();

        [SerializeField]
        private UnityEngine.Camera uiCamera;

        [SerializeField]
        private Canvas canvas;

        public Canvas Canvas
        {
            get
            {
                return canvas;
            }
        }

        [SerializeField]
        private DragListener backgroundDragListener;

        [SerializeField]
        private RectTransform dragTransform;

        [SerializeField]
        private RectTransform pageViewTransform;

        [SerializeField]
        private float swipeThreshold = 30;

        private int pageDraggingTowards = -1;

        /// <summary>
        /// Width of one page in canvas units, set by SetTransform; pages added before it is set all
        /// land at x = 0.
        /// </summary>
        private float pageDistance;

        public event Action<int> OnSelectedPageChanged;

        public List<Page> ActivePages
        {
            get
            {
                return this.activePages;
            }
        }

        public int SelectedPage
        {
            get
            {
                return selectedPage;
            }
        }

        /// <summary>
        /// Indexes activePages directly, so it needs at least one page.
        /// </summary>
        public Page CurrentPage
        {
            get
            {
                return activePages[selectedPage];
            }
        }

        public void SetTransform(RectTransform rectTransform)
        {
            var canvasTransform = canvas.GetComponent<RectTransform>();
            var parentTransform = rectTransform.parent.GetComponent<RectTransform>();
            canvasTransform.localScale = Vector3.one;
            canvasTransform.localPosition = parentTransform.localPosition;
            canvasTransform.sizeDelta = parentTransform.rect.size;
            pageDistance = canvasTransform.rect.size.x;

            float height = Screen.height;
            var ratio = (canvasTransform.rect.width / Screen.width);
            height *= ratio;

            // Orthographic size is half the visible height. For example, a 960-wide canvas on a
            // 1920 × 1080 screen gives a ratio of 0.5, a height of 540 and a size of 270, so at
            // the screen's aspect the camera sees 960 units across, one page width.
            uiCamera.orthographicSize = height * .5f;

            pageViewTransform.pivot = rectTransform.pivot;
            pageViewTransform.anchorMax = rectTransform.anchorMax;
            pageViewTransform.anchorMin = rectTransform.anchorMin;
            pageViewTransform.offsetMax = rectTransform.offsetMax;
            pageViewTransform.offsetMin = rectTransform.offsetMin;
            pageViewTransform.anchoredPosition = rectTransform.anchoredPosition;
        }

        public void OnSpawn()
        {
            // Each spawn adds to the current offset rather than setting it.
            transform.localPosition += Vector3.up * 3000f;
            ResetSelectedPage();
            // Turns swiping back on in case DisableSwipe switched it off during an earlier use.
            backgroundDragListener.Enabled = true;
            Enable(true);
        }

        public T[] CreatePages<T>(int numberOfPages, Page pagePrefab) where T : Page
        {
            T[] pages = new T[numberOfPages];
            for(int i = 0; i < numberOfPages; i++)
            {
                pages[i] = AddPage<T>(pagePrefab);
            }

            return pages;
        }

        public T[] CreatePages<T>(Page[] pagePrefabs) where T : Page
        {
            int numberOfPages = pagePrefabs.Length;
            var pages = new T[numberOfPages];
            for(int i = 0; i < numberOfPages; i++)
            {
                pages[i] = AddPage<T>(pagePrefabs[i]);
            }

            return pages;
        }

        private T AddPage<T>(Page pagePrefab) where T : Page
        {
            var page = UnityEngine.Object.Instantiate(pagePrefab.gameObject).GetComponent<T>();
            page.transform.SetParent(dragTransform, false);
            int newPageIndex = activePages.Count;
            activePages.Add(page);
            // Only the page added at the selected index starts Active.
            page.Active = newPageIndex == selectedPage;
            page.GetComponent<RectTransform>().anchoredPosition = new Vector2(newPageIndex * pageDistance, 0);
            return page;
        }

        public void Enable(bool enable)
        {
            uiCamera.enabled = enable;
        }

        public void OnGUI()
        {
            // Draws a zero-sized box at x = -200, left of the screen, on every GUI pass.
            GUI.Box(new Rect(-200, 0, 0, 0), "t");
        }

        public void OnPool()
        {
            // The handlers are attached when the pool calls OnPool, not on each spawn.
            backgroundDragListener.AddDragListener(OnDrag);
            backgroundDragListener.AddEndDragListener(OnDragEnd);
        }

        private void OnDrag(PointerEventData eventData)
        {
            Vector3 pos = uiCamera.transform.localPosition;
            // Moves the camera opposite to the pointer so the content follows it; dividing by the
            // canvas scale factor turns screen pixels into canvas units.
            pos.x -= (eventData.delta.x / canvas.scaleFactor);
            uiCamera.transform.localPosition = pos;

            dragMomentumQueue.Enqueue(eventData.delta.x);
            if(dragMomentumQueue.Count > 3)
            {
                dragMomentumQueue.Dequeue();
            }
        }

        private void OnDragEnd(PointerEventData eventData)
        {
            float[] momentumArray = dragMomentumQueue.ToArray();
            float momentum = 0;
            for(int i = 0; i < momentumArray.Length; i++)
            {
                momentum += momentumArray[i];
            }
            momentum /= momentumArray.Length;

            int pageIndexMoveTowards;
            // For example, deltas of 40, 35 and 45 average 40, above the default threshold of 30,
            // and a positive average moves one page back to selectedPage - 1. An average of 10
            // instead snaps to the nearest page, so a camera x of 1.6 page widths rounds to page
            // 2.
            if(Mathf.Abs(momentum) > swipeThreshold)
            {
                pageIndexMoveTowards = ClampIndex(selectedPage + (momentum > 0 ? -1 : 1));
            }
            else
            {
                pageIndexMoveTowards = GetPageIndex(uiCamera.transform.localPosition.x);
            }

            AnimateToPage(pageIndexMoveTowards);
        }

        private int GetPageIndex(float xPosition)
        {
            return ClampIndex(Mathf.RoundToInt(xPosition / pageDistance));
        }

        private float GetPosition(int index)
        {
            int clampedIndex = ClampIndex(index);
            return pageDistance * clampedIndex;
        }

        

        public void AnimateToPage(Page page, bool instant = false)
        {
            int index = activePages.IndexOf(page);
            if(index < 0)
            {
                return;
            }

            AnimateToPage(index, instant);
        }

        private void AnimateToPage(int pageIndex, bool instant = false)
        {
            // The camera tween uses the clamped position, but the swap below indexes activePages
            // with pageIndex as given, so callers pass an index already in range.
            uiCamera.transform.DOMoveX(GetPosition(pageIndex), instant ? .01f : .3f);

            if(pageIndex != selectedPage)
            {
                activePages[selectedPage].Active = false;
                activePages[pageIndex].Active = true;

                // Hide runs on the old page before selectedPage changes and Show on the new one
                // after, so listeners of OnSelectedPageChanged receive the new index.
                activePages[selectedPage].Hide();
                selectedPage = pageIndex;
                activePages[selectedPage].Show();

                if(OnSelectedPageChanged != null)
                {
                    OnSelectedPageChanged(selectedPage);
                }
            }
        }

        private int ClampIndex(int index)
        {
            // With no pages the range is 0 to -1, and Mathf.Clamp then returns -1.
            return Mathf.Clamp(index, 0, activePages.Count - 1);
        }

        public void OnDespawn()
        {
            Cleanup();
        }

        public void Cleanup()
        {
            for(int i = 0; i < this.activePages.Count; i++)
            {
                Destroy(this.activePages[i].gameObject);
            }

            this.activePages.Clear();

            // Page objects are destroyed and the list cleared before unused assets are unloaded;
            // selectedPage is left as is until OnSpawn resets it.
            UnityEngine.Resources.UnloadUnusedAssets();
        }

        public void MoveToNewCanvas(Transform objectToMove, Transform newParent, Canvas toRootCanvas)
        {
            var worldPosition = objectToMove.position;
            
            // The camera has panned by its local x, so that offset is removed before mapping the
            // point from this canvas into the root canvas; MoveFromCanvas adds it back.
            worldPosition.x -= uiCamera.transform.localPosition.x;

            var position = toRootCanvas.transform.TransformPoint(this.canvas.transform.InverseTransformPoint(worldPosition));
            objectToMove.SetParent(newParent, false);
            objectToMove.position = position;
        }

        public void MoveFromCanvas(Transform objectToMove, Transform newParent, Canvas fromRootCanvas)
        {
            var position = this.canvas.transform.TransformPoint(fromRootCanvas.transform.InverseTransformPoint(objectToMove.position));

            position.x += uiCamera.transform.localPosition.x;

            objectToMove.SetParent(newParent, false);
            objectToMove.position = position;
        }

        public void DisableSwipe()
        {
            this.backgroundDragListener.Enabled = false;
        }

        public void ResetSelectedPage()
        {
            Vector3 localPosition = this.uiCamera.transform.localPosition;
            localPosition.x = 0;
            this.uiCamera.transform.localPosition = localPosition;
            // Only the index and the camera are reset; the pages' Active flags are not changed,
            // and neither Show nor Hide is called.
            this.selectedPage = 0;



            if(OnSelectedPageChanged != null)
            {
                OnSelectedPageChanged(this.selectedPage);
            }
        }
    }
}
