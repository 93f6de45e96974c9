/*
 * Lets the player pick a campaign group, then turns the chosen button into a banner above the
 * stage window. On initialization it caches each button's CanvasGroup, wires the back and tutorial
 * buttons, and stores itself in a static field for Show. On game scene start it builds a paused,
 * reusable entrance sequence and adds click handlers that pair each button with the reference at
 * the same index. A click selects that group, moves its button under stageParent, animates it into
 * a top banner, fades out the others and opens the stage window. On focus, buttons return to the
 * group layout and the entrance replays.
 */
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows.Collection;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class CampaignGroupWindow : Window, IOnWindowInitialized, IOnWindowFocus, IOnGameSceneStart, IOnBackButtonPressed
    {
        [SerializeField]
        private TextButtonSubPrefab backButton;
        
        [SerializeField]
        private string[] campaignReferences;
        
        [SerializeField]
        private Button[] campaignButtons;
        
        [SerializeField]
        private RectTransform stageParent;

        [SerializeField]
        private Camera.Background background;

        [SerializeField]
        private TextButtonSubPrefab tutorialButton;

        [SerializeField]
        private LayoutGroup campaignGroup;

        [SerializeField]
        private float staggerAnimation = 0.05f;

        private CanvasGroup[] campaignButtonCanvasGroups;

        private ServiceReference<CampaignService> campaignService = new ServiceReference<CampaignService>();
        private ServiceReference<BackgroundController> backgroundController = new ServiceReference<BackgroundController>();

        private Sequence windowOpenSequence;
        private Sequence stageOpenSequence;

        /// <summary>
        /// Show sets this around its Open call; OnWindowFocus reads it to skip the entrance replay,
        /// since Show selects a group straight away.
        /// </summary>
        private bool showStageInstantly = false;
        /// <summary>
        /// Limits the automatic tutorial to the first focus of this instance while the tutorial
        /// campaign is unfinished.
        /// </summary>
        private bool hasBeenOpened = false;
        private bool groupListenersAdded = false;

        /// <summary>
        /// Set in OnWindowInitialized; Show dereferences it, so Show needs the window initialized
        /// first.
        /// </summary>
        private static CampaignGroupWindow campaignGroupWindow;
        /// <summary>
        /// OnGameSceneStart needs the cached canvas groups and returns early until this is set.
        /// </summary>
        private bool windowInitialized;

        public void OnWindowInitialized(Window window)
        {
            campaignGroupWindow = (CampaignGroupWindow)window;

            backButton.Instance.Button.onClick.AddListener(OnBackButtonClicked);
            campaignButtonCanvasGroups = new CanvasGroup[campaignButtons.Length];
            for (int i = 0; i < campaignButtons.Length; i++)
            {
                campaignButtonCanvasGroups[i] = campaignButtons[i].GetComponent<CanvasGroup>();
            }

            // References pair with buttons by index; a mismatch only logs a warning.
            if (campaignButtons.Length != campaignReferences.Length)
            {
                Debug.LogWarning("Not all campaignbuttons have a reference ID assigend");
            }

            tutorialButton.Instance.Button.onClick.AddListener(ShowTutorial);
            windowInitialized = true;
        }

        public void OnGameSceneStart()
        {
            if (!windowInitialized)
            {
                return;
            }

            windowOpenSequence = DOTween.Sequence();
            windowOpenSequence.SetAutoKill(false);

            for (int i = 0; i < campaignButtons.Length; i++)
            {
                string group = campaignReferences[i];
                Button button = campaignButtons[i];
                // With the default stagger of 0.05, button 0 starts at 0.1s, button 1 at 0.05s and
                // button 2 at 0s.
                float disappearTime = (0.1f - (staggerAnimation * i));
                var index = i;
                // Hidden at once, so buttons stay invisible until the paused sequence is
                // restarted; the callback hides them again on each replay.
                campaignButtonCanvasGroups[index].alpha = 0f;
                windowOpenSequence.InsertCallback(disappearTime, () => campaignButtonCanvasGroups[index].alpha = 0f);
                windowOpenSequence.Insert(disappearTime, campaignButtonCanvasGroups[index].DOFade(1, 0.5f).SetEase(Ease.OutQuint));
                // From makes each button start 2 units lower and rise to the position it had when
                // the sequence was built.
                windowOpenSequence.Insert(disappearTime, button.transform.DOMove(button.transform.position + Vector3.up * -2f, 0.54f).SetEase(Ease.OutQuint).From());
                
                // Click listeners are added on the first call only, so each button keeps a
                // single handler.
                if (!groupListenersAdded)
                {
                    button.onClick.AddListener(() =>
                    {
                        OnGroupButtonClicked(group, button);
                    });
                }
            }
            groupListenersAdded = true;

            // Paused so it does not play when built; OnWindowFocus plays it with Restart.
            windowOpenSequence.Pause();
        }

        private void OnGroupButtonClicked(string group, Button button)
        {
            backButton.gameObject.SetActive(false);
            tutorialButton.gameObject.SetActive(false);

            // Jumps the entrance to its end so its tweens do not fight the banner animation on the
            // same button.
            windowOpenSequence.Complete();

            campaignService.Reference.SelectGroup(group);

            // Moving the button out of the group and disabling the layout stops the layout from
            // repositioning the remaining buttons.
            button.transform.SetParent(stageParent);
            
            if (campaignGroup != null)
            {
                campaignGroup.enabled = false;
            }

            var rect = (RectTransform)button.transform;

            // All six tweens run together for 0.25s. The button stretches across the top anchors
            // with height 370 and a top-centre pivot, placed at anchored position zero.
            stageOpenSequence = DOTween.Sequence();
            stageOpenSequence.Append(rect.DOAnchorMin(new Vector2(0f, 1f), 0.25f).SetEase(Ease.InOutCirc));
            stageOpenSequence.Join(rect.DOAnchorMax(new Vector2(1f, 1f), 0.25f).SetEase(Ease.InOutCirc));
            stageOpenSequence.Join(rect.DOSizeDelta(new Vector2(0, 370), 0.25f).SetEase(Ease.InOutCirc));
            stageOpenSequence.Join(rect.DOPivot(new Vector2(0.5f, 1f), 0.25f).SetEase(Ease.InOutCirc));
            stageOpenSequence.Join(rect.DOLocalMove(new Vector3(0, 185), 0.25f).SetEase(Ease.InOutCirc));
            stageOpenSequence.Join(rect.DOAnchorPos(new Vector2(0, 0), 0.25f).SetEase(Ease.InOutCirc));
            stageOpenSequence.Play();

            windowService.Reference.Open(WindowID.CampaignStageWindow);

            //Hide all but the group selected
            for (int i = 0; i < campaignButtons.Length; i++)
            {
                // The selected button is disabled too; OnWindowFocus re-enables every button.
                campaignButtons[i].interactable = false;
                if (campaignButtons[i] != button)
                {
                    campaignButtonCanvasGroups[i].DOFade(0f, 0.2f);
                }
                else
                {
                    campaignButtonCanvasGroups[i].DOFade(1f, 0.6f);
                }
            }
        }

        /// <summary>
        /// kingdomIndex indexes both the button and reference arrays. The window opens, then the
        /// group is selected as if its button had been clicked.
        /// </summary>
        public static void Show(int kingdomIndex)
        {
            campaignGroupWindow.showStageInstantly = true;
            campaignGroupWindow.Open();
            campaignGroupWindow.showStageInstantly = false;
            var group = campaignGroupWindow.campaignButtons[kingdomIndex];
            campaignGroupWindow.OnGroupButtonClicked(campaignGroupWindow.campaignReferences[kingdomIndex], group);
        }

        private void OnBackButtonClicked()
        {
            windowService.Reference.Open(WindowID.MainMenuWindow);
        }

        public void OnWindowFocus()
        {
            backButton.gameObject.SetActive(true);
            tutorialButton.gameObject.SetActive(true);
            backgroundController.Reference.SetBackground(background);

            // On the first focus before the tutorial campaign is finished, this goes straight into
            // the tutorial group and leaves the buttons where they are.
            if (!hasBeenOpened && !campaignService.Reference.TutorialCampaignFinished())
            {
                hasBeenOpened = true;
                ShowTutorial();
                return;
            }

            // Buttons return under the layout group when one is set, otherwise under the window
            // itself.
            var transform = this.transform;
            if (campaignGroup != null)
            {
                transform = campaignGroup.transform;
                campaignGroup.enabled = true;
            }

            for (int i = 0; i < campaignButtons.Length; i++)
            {
                Button button = campaignButtons[i];
                ((RectTransform)button.transform).pivot = new Vector2(0.5f, 0.5f);
                // Appending each button in array order restores the original order; stageParent
                // goes last so it draws above them.
                button.transform.SetParent(transform, false);
                button.transform.SetAsLastSibling();
                button.interactable = true;
            }
            stageParent.SetAsLastSibling();

            // Stops a banner animation that would otherwise keep moving the returned button.
            if (stageOpenSequence != null)
            {
                stageOpenSequence.Kill();
                stageOpenSequence = null;
            }
            if (!showStageInstantly)
            {
                windowOpenSequence.Restart();
            }
        }

        public void ShowTutorial()
        {
            // The group at index 0 is treated as the tutorial.
            var group = campaignButtons[0];
            OnGroupButtonClicked(campaignReferences[0], group);
        }

        public void OnBackButtonPressed()
        {
            // Routes the device back button through the on-screen back handler.
            backButton.Instance.Button.onClick.Invoke();
        }
    }
}
