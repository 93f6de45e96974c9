/*
 * Gives visual feedback for a PageSwipe: during a drag this object slides and fades in step with
 * the drag, and on a page change it plays a fade-and-slide, then shows the side cards for the new
 * page. SetPageSwipe subscribes to both events, and SetPages has to supply the page list before
 * any page is shown, because ShowPage reads it. The drag following runs as a per-frame Routine
 * that starts on the first drag change. Every page-change event stops it and resets it to rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PageSwipe = Pelsara.Mirage.UI.Windows.Collection.PageSwipe;
using DG.Tweening;
using Pelsara.Framework.Routines;


namespace Pelsara.Mirage.UI.Windows.Collection
{

  public class SwipeFeedback : MonoBehaviour
  {

    [SerializeField] private CanvasGroup canvasGroup;
    /// <summary>
    /// Used twice: to normalise the drag distance into the curve input, and to scale the curve
    /// output back into local units.
    /// </summary>
    [SerializeField] private float maxDragDistance;
    [SerializeField] private AnimationCurve dragMovementCurve;
    [SerializeField] private AnimationCurve dragAlphaCurve;
    [SerializeField] private GameObject[] leftCards;
    [SerializeField] private GameObject[] rightCards;
    /// <summary>
    /// Pages within this many positions of either end of the list show no cards on that side.
    /// </summary>
    [SerializeField] private int surroundingItemCount;

    [SerializeField] private float smoothMovement = 0.5f;

    private List<PageInfo> pages;

    private float targetPosition;
    private float smoothPosition;
    private float velocity;

    private Routine smoothDragUpdate;
    

    public void SetPageSwipe(PageSwipe pageSwipe)
    {
      pageSwipe.OnDragChange += OnDragChange;
      pageSwipe.OnSelectedPageChanged += OnSelectedPageChanged;
    }

    public void SetPages(List<PageInfo> pages, int page)
    {
      this.pages = pages;
      ShowPageFaded(page);
    }

    private void StartSmoothDragUpdate()
    {
      // Only one update routine runs at a time; repeated drag events just move the target.
      if (smoothDragUpdate != null) return;

      smoothDragUpdate = Routine.Update(UpdateSmoothDrag);
    }

    private void StopSmoothDragUpdate()
    {
      if (smoothDragUpdate == null) return;

      smoothDragUpdate.Stop();
      smoothDragUpdate = null;

      // Zeroing the state makes the next drag start from rest at the centre.
      targetPosition = 0;
      smoothPosition = 0;
      velocity = 0;
    }

    private void UpdateSmoothDrag()
    {
      // SmoothDamp eases toward the target over roughly smoothMovement seconds; the sign of the
      // smoothed value picks left or right, while the curves only see its magnitude.
      smoothPosition = Mathf.SmoothDamp(smoothPosition, targetPosition, ref velocity, smoothMovement);
      int direction = (smoothPosition > 0) ? 1 : -1;

      float abs = Mathf.Abs(smoothPosition);
      // Example: with maxDragDistance 200, a drag of 100 sets the target to 0.5, and the offset
      // becomes dragMovementCurve(0.5) × 200.
      float remappedDistance = dragMovementCurve.Evaluate(abs) * maxDragDistance;

      transform.localPosition = Vector3.right * remappedDistance * direction;
      canvasGroup.alpha = dragAlphaCurve.Evaluate(abs);
    }

    private void OnDragChange(float dragDistance)
    {
      StartSmoothDragUpdate();

      // Normalised so that a drag of maxDragDistance maps to 1 on the curves.
      targetPosition = dragDistance / maxDragDistance;
    }

    private void OnSelectedPageChanged(int oldIndex, int index)
    {
      StopSmoothDragUpdate();

      if (oldIndex != index)
      {
        // A move to a lower index slides right (+90), matching the rightward drag that selects the
        // previous page.
        int direction = (oldIndex > index) ? 1 : -1;

        Sequence seq = DOTween.Sequence();

        seq.Append(canvasGroup.DOFade(0.8f, 0.1f));
        seq.Append(canvasGroup.DOFade(0, 0.4f));
        // Inserted at time 0, so the 0.5 s slide runs alongside the two fades (0.1 s + 0.4 s). The
        // appended callback then recentres the object and fades in the new page.
        seq.Insert(0, transform.DOLocalMoveX(90 * direction, 0.5f));
        seq.AppendCallback(() =>
        {
          transform.localPosition = Vector3.zero;
          ShowPageFaded(index);
        });
      }
      else
      {
        // Same index means the swipe fell short, so the view only returns to its resting alpha and
        // position.
        ResetAnimated();
      }
    }

    private void ShowPageFaded(int pageIndex)
    {
      // Fades out quickly, then restores the resting state (alpha 0.2, x 0) and updates the side
      // cards.
      canvasGroup.DOFade(0, 0.1f).OnComplete(() =>
       {
         ResetAnimated();
         ShowPage(pageIndex);
       }
      );
    }

    private void ShowPage(int pageIndex)
    {
      PageInfo prev = pages.IsIndexInRange(pageIndex - 1) ? pages[pageIndex - 1] : null;
      PageInfo next = pages.IsIndexInRange(pageIndex + 1) ? pages[pageIndex + 1] : null;
      // Example: with surroundingItemCount 1 and 5 pages, page 1 has a previous page, but 1 > 1
      // fails, so no left cards show. Page 3 needs 3 < 5 − 1 − 1 = 3, so no right cards show
      // either.
      bool enough = prev != null && pageIndex > surroundingItemCount;
      bool enoughNext = next != null && pageIndex < pages.Count - surroundingItemCount - 1;
      
      for (int i = 0; i < leftCards.Length; i++)
      {
        // Short-circuiting on enough ensures prev is non-null before coloms is read. A neighbour
        // with coloms 2 activates leftCards[0] and leftCards[1] only.
        leftCards[i].SetActive(enough && i < prev.coloms);
      }

      for (int i = 0; i < rightCards.Length; i++)
      {
        rightCards[i].SetActive(enoughNext && i < next.coloms);
      }

    }
    
    private void ResetAnimated()
    {
      canvasGroup.DOFade(0.2f, 0.1f);
      transform.DOLocalMoveX(0, 0.1f);
    }

    public class PageInfo
    {
      /// <summary>
      /// The number of side cards to activate for this page when it is the neighbour.
      /// </summary>
      public int coloms;

      public PageInfo (int coloms)
      {
        this.coloms = coloms;
      }
    }

  }

}
