/*
 * Shows info popups one at a time through a queue on the single InfoPopupWindow. The static Show
 * adds close behaviour to the popup data and queues it. The first item is displayed at once, and
 * each later item waits until the window is hidden; OnWindowHidden then starts a 0.3 second delay
 * before the next queued item is displayed. isShowingData stays true from the first display until
 * the queue is empty, so any Show calls made in between only enqueue.
 */
namespace Pelsara.Mirage.UI.Windows
{
  using System.Collections.Generic;
  using Framework.Core;
  using Framework.Routines;
  using Framework.UserInterface;
  using UnityEngine;
  using UnityEngine.SocialPlatforms;
  using Widgets.Buttons;
  using Widgets.Popups;

  public class InfoPopupWindow : Window, IOnWindowHidden
  {
    [SerializeField] private InfoPopupSubprefab infoPopup;

    [Header("Predefined button data")]
    [SerializeField]
    private ButtonData kongButton;

    private const string CONFIRM_LABEL = "generic_confirm";

    private const string ACCEPT_LABEL = "generic_accept";

    private const string CANCEL_LABEL = "generic_cancel";

    private const string DISCARD_LABEL = "generic_discard";

    private Routine showNextPopupRoutine;

    private readonly Queue<InfoPopupData> displayDataQueue = new Queue<InfoPopupData>();

    private bool isShowingData;

    /// <summary>
    /// Looks up the window through the service locator on every read and returns Copy() of its
    /// serialized button data.
    /// </summary>
    public static ButtonData KongButtonData => ServiceLocator.Service <IWindowService>.Instance.GetWindow<InfoPopupWindow>().kongButton.Copy();

    public bool HasCloseButton => infoPopup.Instance.CloseButtonActive;

    // ----------------------------------------------- ( Public Static Interface )

    // Shows a popup using the given popup data.

    public static void Show(InfoPopupData data)
    {
      IWindowService windowService = ServiceLocator.Service<IWindowService>.Instance;
      InfoPopupWindow window = windowService.GetWindow<InfoPopupWindow>();

      // Buttons flagged to close the window get a callback that closes it.
      if (data.Button1Enabled && data.Button1.CloseWindow)
        data = data.AppendButton1Callback(() => { window.Close(); });

      // Each Append and Override call returns popup data that is assigned back to data, so the
      // changes build on one another before queuing.
      if (data.Button2Enabled && data.Button2.CloseWindow)
        data = data.AppendButton2Callback(() => { window.Close(); });

      // If the popup for some reason does not have ANY usable buttons.
      // Override button1 with a button that quits the application.
      if (!data.Button1Enabled && !data.Button2Enabled && !data.ShowCloseButton)
      {
        data = data
          .OverrideButton1Enabled(true)
          .OverrideButton1Label("generic_quit", true)
          .OverrideButton1Callback(Application.Quit);
      }

      // Override close button to close the window
      data = data.AppendCloseButtonCallback(() => window.Close());

      // Show queued
      window.ShowQueued(data);
    }

    // Hides a popup.
    public static void Hide()
    {
      // A default ServiceReference is created here and resolved through Reference to reach the
      // window.
      ServiceLocator.ServiceReference<IWindowService> windowService = default(ServiceLocator.ServiceReference<IWindowService>);
      windowService.Reference.GetWindow<InfoPopupWindow>().Close();
    }

    private void ShowQueued(InfoPopupData data)
    {
      displayDataQueue.Enqueue(data);

      // Example: Show(A) and then Show(B) while A is open displays A now and keeps B in the queue
      // until A's window is hidden.
      if (!isShowingData)
        Display(displayDataQueue.Dequeue());
    }

    private void Display(InfoPopupData data)
    {
      isShowingData = true;
      infoPopup.Instance.Display(data);
      Open();
    }

    private void StartShowNextDataRoutine()
    {

      // With an empty queue the flag is cleared, so the next ShowQueued displays its data
      // immediately.
      if (displayDataQueue.Count == 0)
      {
        isShowingData = false;
        return;
      }

      // Any pending delayed display is stopped before a new one starts, so at most one routine is
      // waiting to dequeue.
      if (showNextPopupRoutine != null)
        showNextPopupRoutine.Stop();

      showNextPopupRoutine = Routine.Start(showNextPopupEnumerator());
    }

    private System.Collections.IEnumerator showNextPopupEnumerator()
    {
      yield return new WaitForSeconds(0.3f);
      Display(displayDataQueue.Dequeue());
    }

    public void OnWindowHidden()
    {
      StartShowNextDataRoutine();
    }
  }
}
