/*
 * Base for mode start screens whose start button is enabled only when a deck is selected. On focus
 * it looks up the selected deck ID through the deck manager. If a deck is found, it shows the deck
 * visualizer and enables the start button; otherwise it shows the select-deck button and disables
 * start. Both the select button and a deck chosen in the visualizer open the deck selection popup.
 * Subclasses define what the start button does.
 */
namespace Pelsara.Mirage.UI.Windows
{
  using DG.Tweening;
  using Framework.Core;
  using Framework.UserInterface;
  using Mirage.Client;
  using Mirage.Client.Data;
  using Mirage.UI.Visualizers;
  using UnityEngine;
  using UnityEngine.UI;
  using Widgets.Buttons;

  public abstract class ModeStartWindow : Window, IOnWindowInitialized, IOnWindowFocus, IOnWindowShow
  {
    protected ServiceLocator.ServiceReference<IGameService> gameService;
    protected ServiceLocator.ServiceReference<GameDataService> gameDataService;

    [SerializeField] protected TextButtonSubPrefab startButton;

    [SerializeField] private Button selectDeckButton;
    [SerializeField] private DeckButtonVisualizerSubPrefab deckDisplayController;
    [SerializeField] private CanvasGroup canvasGroup;

    private ServiceLocator.ServiceReference<IDeckManager> deckManager;

    private bool openedDeckPopup;

    protected abstract void OnStartButtonClick();

    public virtual void OnWindowInitialized(Window window)
    {
      selectDeckButton.onClick.AddListener(OnSelectDeckButtonClick);
      startButton.Instance.Button.onClick.AddListener(OnStartButtonClick);

      deckDisplayController.Instance.OnDeckSelectedEvent += OnSelectDeckButtonClick;

    }

    public virtual void OnWindowShow()
    {
      if (openedDeckPopup)
        OnSelectDeckButtonClick();

      // From() makes both tweens run from the given values to the current ones, so the window
      // slides in from transform.position shifted 15 units down over 0.5s and fades in from
      // transparent over 0.3s.
      transform.DOLocalMove(transform.position + Vector3.up * -15, 0.5f).From().SetEase(Ease.OutBack);
      canvasGroup.DOFade(0, 0.3f).From();
    }

    public virtual void OnWindowFocus()
    {
      // Reset on every focus; while it is set, OnWindowShow reopens the deck selection popup.
      openedDeckPopup = false;

      string selectedDeckID = gameDataService.Reference.SelectedDeckID;
      var deckTemplate = deckManager.Reference.GetDeck(selectedDeckID);

      if (deckTemplate != null)
      {
        SetStartButton(true);
        selectDeckButton.gameObject.SetActive(false);
        deckDisplayController.gameObject.SetActive(true);

        deckDisplayController.Instance.Initialize(deckTemplate);
        deckDisplayController.Instance.Display();
      }
      else
      {
        SetStartButton(false);
        selectDeckButton.gameObject.SetActive(true);
        deckDisplayController.gameObject.SetActive(false);
      }
    }

    protected virtual void SetStartButton(bool value)
    {
      startButton.Instance.Button.interactable = value;
    }

    /// <summary>
    /// Matches the visualizer's deck-selected event signature; the template passed in is ignored.
    /// </summary>
    private void OnSelectDeckButtonClick(Mirage.Configs.Decks.DeckTemplate deckTemplate)
    {
      OnSelectDeckButtonClick();
    }

    private void OnSelectDeckButtonClick()
    {
      windowService.Reference.Open(WindowID.DeckSelectionPopupWindow);
    }
  }
}
