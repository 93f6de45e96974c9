/*
 * Turns horizontal drags on a background drag listener into page changes, reporting live drag
 * progress through OnDragChange and each page move through OnSelectedPageChanged as (old index,
 * new index). OnWindowInitialized must run before any drag, since it finds the parent Canvas and
 * registers the begin, drag and end callbacks. During a drag the canvas-scaled distance adds up,
 * and crossing dragDistanceTrigger flips the page at once and ends the gesture. Otherwise, on
 * release, the average of the last few raw deltas is compared with swipeThreshold.
 * SetAmountOfPages sets the bounds for every computed index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.UI.Windows.Collection
{

  public class PageSwipe : MonoBehaviour, IOnWindowInitialized
  {

    [SerializeField] private Widgets.Generic.DragListener backgroundDragListener;
    /// <summary>
    /// Compared at release with the average raw x delta per drag event, not with the total
    /// distance.
    /// </summary>
    [SerializeField] private float swipeThreshold = 30;
    /// <summary>
    /// Compared with the accumulated distance in canvas units, so it is independent of screen
    /// resolution.
    /// </summary>
    [SerializeField] private float dragDistanceTrigger = 90;

    float dragDistance;
    Canvas canvas;
    int amountOfPages;
    int selectedPage;
    bool dragging = false;

    /// <summary>
    /// Keeps only the latest three raw x deltas, which OnDragEnd averages to judge a flick.
    /// </summary>
    private Queue<float> dragMomentumQueue = new Queue<float>(); 

    public event Action<int, int> OnSelectedPageChanged;
    public event Action<float> OnDragChange;

    public bool Activated { get { return backgroundDragListener.Enabled; } }
    
    public void OnWindowInitialized(Window window)
    {
      canvas = GetComponentInParent<Canvas>();

      backgroundDragListener.AddBeginDragListener(OnBeginDrag);
      backgroundDragListener.AddDragListener(OnDrag);
      backgroundDragListener.AddEndDragListener(OnDragEnd);
    }

    public void Activate()
    {
      backgroundDragListener.Enabled = true;
    }

    public void Deactivate()
    {
      backgroundDragListener.Enabled = false;
    }

    public void SetAmountOfPages(int amount)
    {
      amountOfPages = amount;
    }

    public void SetPage(int pageIndex, bool emitEvent = true)
    {
      // The event fires before the field changes, so handlers get the previous and the requested
      // index; passing false updates the page silently.
      if (emitEvent) OnSelectedPageChanged?.Invoke(selectedPage, pageIndex);
      selectedPage = pageIndex;
    }
    

    private void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
      dragging = true;
      dragDistance = 0;
    }

    private void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
      if (!dragging) return;

      // Dividing by the canvas scale factor converts screen pixels to canvas units, so the same
      // physical gesture triggers at the same distance on any display.
      dragDistance += (eventData.delta.x / canvas.scaleFactor);
      dragMomentumQueue.Enqueue(eventData.delta.x);

      // Drops the oldest delta once a fourth arrives, so the average reflects only the end of the
      // gesture.
      if (dragMomentumQueue.Count > 3) dragMomentumQueue.Dequeue();

      OnDragChange?.Invoke(dragDistance);

      if (Mathf.Abs(dragDistance) > dragDistanceTrigger)
      {
        // A positive (rightward) distance selects the previous page: on page 2, a distance of 95
        // against a trigger of 90 gives ClampIndex(1). Clearing dragging makes the rest of this
        // gesture's OnDrag and OnDragEnd calls return early, so one gesture moves at most one
        // page.
        int newIndex = ClampIndex(selectedPage + ((dragDistance > 0) ? -1 : 1));
        SelectPage(newIndex);
        dragging = false;
      }
    }


    private void OnDragEnd(UnityEngine.EventSystems.PointerEventData eventData)
    {
      if (!dragging) return;

      float[] queue = dragMomentumQueue.ToArray();
      float avgDelta = 0;
      for (int i = 0; i < queue.Length; i++) avgDelta += queue[i];
      avgDelta /= queue.Length;

      int newIndex = selectedPage;
      // Example: deltas 40, 35 and 30 average to 35, which exceeds 30, so a rightward flick goes
      // back one page. Below the threshold newIndex stays equal to selectedPage, and SelectPage
      // still fires with equal indices so listeners can snap back.
      if (Mathf.Abs(avgDelta) > swipeThreshold)
      {
        newIndex = ClampIndex(selectedPage + ((avgDelta > 0) ? -1 : 1));
      }

      SelectPage(newIndex);
      dragging = false;
    }

    
    private void SelectPage(int newPage)
    {
      OnSelectedPageChanged?.Invoke(selectedPage, newPage);
      selectedPage = newPage;
    }

    private int ClampIndex(int index)
    {
      // Keeps the index in 0..amountOfPages-1; swiping back from page 0 stays on 0.
      return Mathf.Clamp(index, 0, amountOfPages - 1);
    }

  }

}
