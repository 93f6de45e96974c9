/*
 * In-game menu with two buttons. Cancel closes the window. Concede forfeits the current game
 * through IGameService, disables itself under a waiting label and closes the window. Each game
 * initialization restores the concede button's label and enables it again.
 */
namespace Pelsara.Mirage.UI.Windows
{
  using Framework.Core;
  using Framework.UserInterface;
  using Mirage.Client;
  using UnityEngine;
  using UnityEngine.UI;
  using Widgets.Buttons;

  public class IngameMenuWindow : Window, IOnWindowInitialized
  {
    [SerializeField] private TextButtonSubPrefab cancelButton;
    [SerializeField] private TextButtonSubPrefab concedeButton;

    private ServiceLocator.ServiceReference<IGameService> gameService;

    public void OnWindowInitialized(Window window)
    {
      gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
      cancelButton.Instance.Button.onClick.AddListener(OnCancelButtonClicked);
      concedeButton.Instance.Button.onClick.AddListener(OnConcedeButtonClicked);
    }

    private void OnGameInitialized()
    {
      concedeButton.Instance.SetText("Concede");
      concedeButton.Instance.Button.interactable = true;
    }

    private void OnCancelButtonClicked()
    {
      windowService.Reference.Close(ID);
    }

    private void OnConcedeButtonClicked()
    {
      gameService.Reference.ForfeitGame();

      // The button is disabled so repeated taps cannot forfeit again before OnGameInitialized
      // re-enables it for the next game.
      concedeButton.Instance.SetText("Conceding...");
      concedeButton.Instance.Button.interactable = false;

      windowService.Reference.Close(ID);
    }
  }
}
