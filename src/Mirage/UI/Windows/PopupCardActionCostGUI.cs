/*
 * Confirmation popup for a card action with optional gold and wildcard costs, shown and hidden
 * with sliding and fading tweens. Show fills in the text, stores the confirm and cancel callbacks,
 * displays the costs and pulses the action button when the player's resources cover both costs.
 * The action button runs the confirm callback and the close button runs the cancel callback; each
 * then clears both callbacks and hides the popup. Hiding ends in Cleanup, which returns every
 * element to the hidden starting state that Show animates from.
 */
namespace Pelsara.Mirage.UI.Windows
{
  using System;
  using DG.Tweening;
  using Framework.Core;
  using Framework.UserInterface;
  using Mirage.Resources;
  using TMPro;
  using UI.Widgets.Windows;
  using UnityEngine;
  using UnityEngine.UI;

  public class PopupCardActionCostGUI : MonoBehaviour, IOnWindowInitialized, IOnBackButtonPressed
  {
    [SerializeField] private PopupWindowSubPrefab popupWindow;
    [SerializeField] private TextMeshProUGUI messageLabel;
    [SerializeField] private Button actionButton;
    [SerializeField] private TextMeshProUGUI actionLabelText;
    [SerializeField] private Image background;
    [SerializeField] private RectTransform popupRectTransform;
    [SerializeField] private CanvasGroup popupCanvasGroup;
    [SerializeField] private SingleCostDisplayGUI goldCostDisplayGUI;
    [SerializeField] private SingleCostDisplayGUI wildcardCostDisplayGUI;
    [SerializeField] private ButtonHighlightSubPrefab highlightSubPrefab;

    private ServiceLocator.ServiceReference<IResourceService> resourceService;

    public Action callbackAction;
    public Action cancelCallback;

    public void OnWindowInitialized(Window window)
    {
      actionButton.onClick.AddListener(OnClickAction);
      // Starts inactive and reset, which is the state Show expects to tween from.
      gameObject.SetActive(false);
      Cleanup();
    }

    public void Show(string title, string message, string buttonLabel, Action onConfirmCallback, Action onCancelCallback = null, bool animated = true, int goldCost = -1,
      int wildcardCost = -1)
    {
      popupWindow.Instance.SetTitle(title, false);
      // A close listener is added on each Show and removed by Hide through RemoveAllListeners.
      popupWindow.Instance.CloseButton.onClick.AddListener(OnClickClose);

      messageLabel.text = message;
      actionLabelText.text = buttonLabel;

      callbackAction = onConfirmCallback;
      cancelCallback = onCancelCallback;

      goldCostDisplayGUI.Show(goldCost);
      wildcardCostDisplayGUI.Show(wildcardCost);

      gameObject.SetActive(true);

      // Slides the popup from the -250 rest position set by Cleanup up to -150, darkens the
      // background to 80% black and fades the panel in after a 0.2s delay.
      Tweener backgroundColorTweener = background.DOColor(new Color(0, 0, 0, 0.8f), 0.2f);
      Tweener popupMoveTweener = popupRectTransform.DOAnchorPosY(-150, 0.5f).SetEase(Ease.OutCirc);
      Tweener fadeTween = popupCanvasGroup.DOFade(1, 0.3f).SetDelay(0.2f);

      // Complete() jumps each tween to its end value, so the popup appears in its final state at
      // once.
      if (!animated)
      {
        backgroundColorTweener.Complete();
        popupMoveTweener.Complete();
        fadeTween.Complete();
      }

      int wildcardAmount = resourceService.Reference.GetAmount<WildCard>();
      int goldAmount = resourceService.Reference.GetAmount<Gold>();
      // Both costs default to -1, so an unused cost passes for any amount of zero or more.
      // Example: a goldCost of 150 with 100 gold gives false and no pulse.
      bool hasResources = wildcardAmount >= wildcardCost && goldAmount >= goldCost;

      highlightSubPrefab.Instance.TogglePulse(hasResources);
    }

    private void Hide(bool animated = true)
    {
      popupWindow.Instance.CloseButton.onClick.RemoveAllListeners();

      Tweener backgroundColorTweener = background.DOColor(new Color(0, 0, 0, 0), 0.2f);
      // Cleanup is attached to the 0.5s move tween, which ends no earlier than the other two, so
      // the reset runs after the slide-out finishes.
      Tweener popupMoveTweener = popupRectTransform.DOAnchorPosY(-250, 0.5f).SetEase(Ease.InCirc).OnComplete(Cleanup);
      Tweener fadeTween = popupCanvasGroup.DOFade(0, 0.3f).SetDelay(0.2f);

      // Completing the move tween also runs its OnComplete, so Cleanup happens immediately.
      if (!animated)
      {
        backgroundColorTweener.Complete();
        popupMoveTweener.Complete();
        fadeTween.Complete();
      }
    }

    private void ClearCallbacks()
    {
      callbackAction = null;
      cancelCallback = null;
    }

    private void Cleanup()
    {
      background.color = new Color(0, 0, 0, 0);
      popupRectTransform.anchoredPosition = new Vector2(0, -250);
      popupCanvasGroup.alpha = 0;
      messageLabel.text = string.Empty;
      goldCostDisplayGUI.gameObject.SetActive(false);
      wildcardCostDisplayGUI.gameObject.SetActive(false);

      gameObject.SetActive(false);
    }

    private void OnClickAction()
    {
      // The confirm callback runs first; only then are both callbacks cleared and the popup
      // hidden.
      callbackAction.Dispatch();
      ClearCallbacks();
      Hide();
    }

    private void OnClickClose()
    {
      cancelCallback.Dispatch();
      ClearCallbacks();
      Hide();
    }

    private void OnDestroy()
    {
      popupWindow.Instance.CloseButton.onClick.RemoveAllListeners();
      actionButton.onClick.RemoveAllListeners();
    }

    public void OnBackButtonPressed()
    {
      // Hides at once without running or clearing the cancel callback.
      Hide(false);
    }
  }
}
