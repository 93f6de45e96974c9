/*
 * Runs the reveal of a pack reward: it shows the pack model, or relies on a chest when the context
 * is Chest, and can offer a rewarded-video upgrade. It then opens the pack and reveals each card
 * and fusionstone reward in turn, alternating between two card animators. OnWindowInitialized must
 * run first. It picks the orientation-specific wildcard parameters, records the wildcard stack's
 * starting transform, clones the card animator and instantiates one hidden pack visual per pack
 * config. SetContext and Setup then fix the context and reward before ShowEnumerator runs, and
 * HideEnumerator tears the display down. The ad path swaps the reward for a server-sent pack
 * merged with the old contents and animates the swap between the two pack models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Reward;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Popups;
using Promises;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.Attributes;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class PackRewardGUI : BaseRewardGUI
    {
        /// <summary>
        /// Reward being displayed; ReplaceEnumerator replaces it with the upgraded pack after a
        /// successful ad.
        /// </summary>
        Pelsara.Mirage.Rewards.PackReward reward;
        /// <summary>
        /// Maps each pack config Id to its instantiated pack visual, which stays inactive until
        /// SetPackAnimatorController picks it.
        /// </summary>
        Dictionary<string, CardPackAnimatorController> packIdToCardAnimator;

        [SerializeField] Transform packVisualsRoot;
        [SerializeField] TextButtonSubPrefab upgradeButton;
        [SerializeField] RewardedVideoAdPlacement adPlacement;
        [SerializeField] CardOpeningAnimatorController cardOpeningAnimator;

        /// <summary>
        /// Two-slot array holding the serialized card animator and its clone; ShowEnumerator
        /// alternates between them so one card can finish hiding while the next appears.
        /// </summary>
        CardOpeningAnimatorController[] animationHolders;

        ServiceReference<IAnalyticsService> analyticsService = new ServiceReference<IAnalyticsService>();
        ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
        ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>();
        ServiceReference<ILocalizationService> localizationService = new ServiceReference<ILocalizationService>();

        /// <summary>
        /// Pack visual for the current reward; it stays null in Chest context because Setup clears
        /// it and the Chest branch never assigns it.
        /// </summary>
        CardPackAnimatorController controller;
        ChestOpeningController chestController;
        /// <summary>
        /// Card animator currently revealing a reward, taken from animationHolders.
        /// </summary>
        CardOpeningAnimatorController cardController;

        /// <summary>
        /// Drives the flow: Chest skips the pack visual and the first input wait, Card skips the
        /// open animation, and Book and Deck play a close animation when hidden.
        /// </summary>
        PackType packType;

        [SerializeField] AudioGroup showSound;
        [SerializeField] AudioGroup upgradeSound;
        [SerializeField] AudioGroup disappearSound;

        [SerializeField] GameObject[] bookShineMeshes;
        [SerializeField] GameObject[] deckBoxShineMeshes;
        [SerializeField, EnumAsIndex(typeof(Rarity))] Sprite[] wildcardRaritySprites;
        [SerializeField] GameObject wildcardRoot;
        [SerializeField] Image wildcardImage;
        [SerializeField, EnumAsIndex(typeof(Rarity))] AudioGroup[] raritySounds;
        [SerializeField] AudioGroup packShowSound;
        [SerializeField] AudioGroup chestShowSound;

        [SerializeField] float showDuration = 0.5f;
        [SerializeField] float waitDuration = 0.25f;
        [SerializeField] float popDuration = 0.25f;

        [SerializeField] RewardStackGUI wildcardStack;
        /// <summary>
        /// Recorded once at initialization and restored in Setup and for each fusionstone card,
        /// because ShowFusionCard reparents the stack onto the card visuals.
        /// </summary>
        Vector3 stackPosition;
        Quaternion stackRotation;
        Vector3 stackScale;

        [SerializeField] AudioGroup dropWildcardSound;
        [SerializeField] AudioGroup disappearWildcardSound;

        protected WildcardRewardGUI.WildcardAnimationParams AnimationParams => animationParams;

        [SerializeField] protected WildcardRewardGUI.WildcardAnimationParams portraitAnimationParams;
        [SerializeField] protected WildcardRewardGUI.WildcardAnimationParams landscapeAnimationParams;

        WildcardRewardGUI.WildcardAnimationParams animationParams;
        [SerializeField] protected TextMeshProUGUI amountText;
        /// <summary>
        /// Faded in and out together with amountText.
        /// </summary>
        [SerializeField] protected TextMeshProUGUI[] additionalTexts;

        private RewardContext currentContext;

        public override void OnWindowInitialized(Window window)
        {
            base.OnWindowInitialized(window);
            // Landscape uses the landscape parameters; every other orientation uses the portrait
            // ones.
            if (windowManager.Reference.GetOrientationID() == OrientationID.Landscape)
            {
                animationParams = landscapeAnimationParams;
            }
            else
            {
                animationParams = portraitAnimationParams;
            }
            stackPosition = wildcardStack.transform.localPosition;
            stackRotation = wildcardStack.transform.localRotation;
            stackScale = wildcardStack.transform.localScale;

            // Stops a repeated initialization from cloning the card animator again.
            if (animationHolders == null)
            {
                InstantiateCardAnimators();
            }

            // Rebuilt on every call, with one fresh pack visual instantiated per pack config.
            packIdToCardAnimator = new Dictionary<string, CardPackAnimatorController>();
            foreach (PackRewardConfigItem packConfig in Pelsara.Framework.Enums.Enum<PackRewardConfigItem>.Values)
            {
                RectTransform packRewardRect = packConfig.RewardPrefab.GetComponent<RectTransform>();
                // Prefabs that carry a RectTransform go under packVisualsRoot's parent, and all
                // others go under packVisualsRoot itself.
                Transform parent = packRewardRect != null ? packVisualsRoot.parent : packVisualsRoot;
                GameObject instantiatedPackReward = Instantiate(packConfig.RewardPrefab, parent);
                CardPackAnimatorController instantiatedController =
                    instantiatedPackReward.GetComponent<CardPackAnimatorController>();
                // If two configs share an Id, the later one overwrites the earlier entry.
                packIdToCardAnimator[packConfig.Id] = instantiatedController;
                instantiatedPackReward.SetActive(false);
            }
        }
        
        /// <summary>
        /// Clones the serialized animator, copies its name, parent and local transform so the clone
        /// sits in the same place, and leaves the clone inactive.
        /// </summary>
        private void InstantiateCardAnimators()
        {
            CardOpeningAnimatorController newinstance =
                GameObject.Instantiate(cardOpeningAnimator.gameObject).GetComponent<CardOpeningAnimatorController>();
            newinstance.name = cardOpeningAnimator.name;
            newinstance.transform.parent = cardOpeningAnimator.transform.parent;
            newinstance.transform.localPosition = cardOpeningAnimator.transform.localPosition;
            newinstance.transform.localRotation = cardOpeningAnimator.transform.localRotation;
            newinstance.transform.localScale = cardOpeningAnimator.transform.localScale;

            newinstance.gameObject.SetActive(false);
            animationHolders = new CardOpeningAnimatorController[2];
            animationHolders[0] = cardOpeningAnimator;
            animationHolders[1] = newinstance;
        }
        
        /// <summary>
        /// Must run before Setup, because SetPackAnimatorController reads currentContext.
        /// </summary>
        public override void SetContext(RewardContext context, ChestOpeningController chestController)
        {
            currentContext = context;
            this.chestController = chestController;
        }

        /// <summary>
        /// The cast throws if the reward is not a PackReward. Setup then resets the wildcard stack
        /// and hides the amount texts at once, ready for a new reveal.
        /// </summary>
        public override void Setup(Pelsara.Mirage.Rewards.Reward currentReward)
        {
            reward = (PackReward)currentReward;
            // Without this, a Chest context would keep the pack visual from the previous reward,
            // since its branch never assigns controller.
            controller = null;
            SetPackAnimatorController();
            wildcardStack.transform.localPosition = stackPosition;
            wildcardStack.transform.localRotation = stackRotation;
            wildcardStack.transform.localScale = stackScale;
            wildcardStack.DisableAllStackObjects();
            HideText(true);
        }

        /// <summary>
        /// Does nothing while the GUI is inactive; otherwise it shows the upgrade confirmation
        /// popup, whose first button starts OnWatchAd.
        /// </summary>
        void OnWatchAdClicked()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            var upgradePack = InfoPopupConfigItem.UpgradePack.Data;
            upgradePack.OverrideButton1Callback(() => OnWatchAd()).Show();
        }

        /// <summary>
        /// After the video resolves, the method waits once for the server's ad reward update and
        /// takes its first PackReward. It merges the original contents into that pack and starts
        /// the swap animation. Any failure along the chain ends in the Catch below.
        /// </summary>
        IPromise OnWatchAd()
        {
            upgradeButton.gameObject.SetActive(false);

            IPromise adPromise = new Func<IPromise>(() => videoManager.Reference.ShowRewardedVideo(adPlacement))()
                .Then(() =>
                {
                    MultiplayerService multiplayerService = Service<MultiplayerService>.Instance;

                    // The listener is registered before SendAdWatched, so a reply that arrives
                    // right after sending already has a subscriber.
                    IPromise<PackReward> adRewardPromise = multiplayerService
                        .ListenOnce<ReceiveAdRewardListener, Pelsara.Mirage.Multiplayer.UserDataUpdate>()
                        .Catch(exception => Promise.Rejected(exception))
                        .Then(userDataUpdate =>
                        {
                            PackReward newPackReward =
                                userDataUpdate.Rewards.OfType<PackReward>().FirstOrDefault();
                            analyticsService.Reference.EconomyTransaction("AD Reward", "", "Pack Upgrade",
                                userDataUpdate);
                            return Promise<PackReward>.Resolved(newPackReward);
                        });

                    multiplayerService.SendAdWatched("pack-bonus-reward");
                    return adRewardPromise;
                })
                .Then(newPackReward =>
                {
                    // The upgraded pack gets the original cards and fusionstones too, so the new
                    // reveal shows both the old contents and the bonus.
                    newPackReward.Content.AddRange(reward.Content);
                    newPackReward.FusionstoneCards.AddRange(reward.FusionstoneCards);
                    StartCoroutine(ReplaceEnumerator(newPackReward));
                    return Promise.Resolved();
                })
                .Catch(exc =>
                {
                    var upgradePack = InfoPopupConfigItem.AdFailure.Data;
                    upgradePack.Show();

                    Debug.LogError(exc.Message);
                    bool upgradeButtonAvailable = reward.HasAdUpgrade && videoManager.Reference.IsAvailable(adPlacement);
                    upgradeButton.gameObject.SetActive(upgradeButtonAvailable);
                });

            // Analytics and the status window observe the same promise that the caller receives.
            analyticsService.Reference.AdStart(adPromise, "Reward Video", "Shop", "Pack Upgrade");

            StatusWindow.Show(adPromise, true, 0.0f, true);

            return adPromise;
        }

        /// <summary>
        /// Unlike OnWatchAd, this merges only Content and not FusionstoneCards.
        /// </summary>
        void RewardAdReward(PackReward newPackReward)
        {
            newPackReward.Content.AddRange(reward.Content);
            StartCoroutine(ReplaceEnumerator(newPackReward));
        }

        /// <summary>
        /// Both pack models play the Upgrade trigger. After 0.8 s the renderers switch from the old
        /// model to the new one, and after another 0.2 s the old model is deactivated. The new
        /// pack's show animation then plays.
        /// </summary>
        IEnumerator ReplaceEnumerator(PackReward newPackReward)
        {
            CardPackAnimatorController oldBook = controller;
            // The reward is set first so that the lookup below uses the new PackId. If that Id is
            // empty the lookup is skipped and controller keeps the old model, so oldBook and
            // newBook are then the same object.
            reward = newPackReward;
            SetPackAnimatorController();
            CardPackAnimatorController newBook = controller;

            newBook.gameObject.SetActive(true);
            // The new model starts invisible, so only the old one shows during the first part of
            // the Upgrade animation.
            newBook.SendMessage("DisableRenderers");

            oldBook.Animator.SetTrigger("Upgrade");
            newBook.Animator.SetTrigger("Upgrade");

            PlayUpgradeSound();

            yield return new WaitForSeconds(0.8f);

            oldBook.SendMessage("DisableRenderers");
            newBook.SendMessage("EnableRenderers");

            yield return new WaitForSeconds(0.2f);

            oldBook.gameObject.SetActive(false);
            // Renderers are re-enabled after deactivation so the model renders normally the next
            // time it is chosen.
            oldBook.SendMessage("EnableRenderers");

            yield return controller.ShowEnumerator();
        }

        /// <summary>
        /// Default and any unlisted context resolve the visual by PackId. When the Id is unknown
        /// they log an error and fall back to the first dictionary value. Chest only sets packType.
        /// </summary>
        void SetPackAnimatorController()
        {
            string bookID;
            switch (this.currentContext)
            {
                case RewardContext.Default:
                default:
                    bookID = reward.PackId;
                    if (!string.IsNullOrEmpty(bookID))
                    {
                        packIdToCardAnimator.TryGetValue(bookID, out controller);
                    }

                    if (controller == null)
                    {
                        Debug.LogError("Can't found a pack with ID: " + bookID + " using the default one");
                        // Throws if no pack configs were instantiated.
                        controller = packIdToCardAnimator.Values.First();
                    }

                    packType = controller.PackType;
                    break;
                case RewardContext.Chest:
                    packType = PackType.Chest;
                    break;
            }
        }

        /// <summary>
        /// A null array is ignored.
        /// </summary>
        void SetObjectsActive(GameObject[] gameObjects, bool enabled)
        {
            if (gameObjects == null)
            {
                return;
            }

            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(enabled);
            }
        }

        /// <summary>
        /// The method shows the pack, offers the upgrade, waits for input, opens the pack and then
        /// reveals every card followed by every fusionstone.
        /// </summary>
        public override IEnumerator ShowEnumerator()
        {
            yield return ShowController();
            bool shouldShowUpgradeButton = reward.HasAdUpgrade && videoManager.Reference.IsAvailable(adPlacement);
            upgradeButton.gameObject.SetActive(shouldShowUpgradeButton);
            // Added on every show; HideEnumerator removes all listeners so they do not pile up.
            upgradeButton.Instance.Button.onClick.AddListener(OnWatchAdClicked);

            if (packType != PackType.Chest)
            {
                // The input wait repeats until the pack's show animation reports IsShown, so an
                // early tap cannot skip the reveal.
                yield return WaitForUserInput();

                while (!controller.IsShown)
                {
                    yield return WaitForUserInput();
                }
            }

            upgradeButton.gameObject.SetActive(false);

            // Every type except Card and Chest plays the open animation.
            if (packType != PackType.Card && packType != PackType.Chest)
            {
                yield return controller.OpenEnumerator();
            }

            // Null lists count as zero.
            int totalRewards = 0;
            totalRewards += (reward.Content != null) ? reward.Content.Count : 0;
            totalRewards += (reward.FusionstoneCards != null) ? reward.FusionstoneCards.Count : 0;

            for (int i = 0; i < totalRewards; i++)
            {
                // currentIndex starts at -1, so three rewards use slots 0, 1, 0.
                currentIndex = (++currentIndex) % animationHolders.Length;

                cardController = animationHolders[currentIndex];
                cardController.gameObject.SetActive(true);

                // Local values are overwritten right after, so only the new parent matters.
                cardController.transform.SetParent(GetRewardRoot(), true);

                cardController.transform.localPosition = Vector3.zero;
                cardController.transform.localRotation = Quaternion.identity;
                cardController.transform.localScale = Vector3.one * 0.006141237f;

                // Cards come first, then fusionstones: with 3 cards and 2 fusionstones, i = 3 maps
                // to FusionstoneCards[0] and i = 4 to FusionstoneCards[1].
                if (i < reward.Content.Count)
                {
                    yield return ShowCard(reward.Content[i]);
                }
                else
                {
                    yield return ShowFusionCard(reward.FusionstoneCards[i - reward.Content.Count]);
                }
            }

            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// A chest supplies its own reward root; every other type uses the pack visual's root.
        /// </summary>
        Transform GetRewardRoot()
        {
            switch (packType)
            {
                case PackType.Chest:
                    return chestController.RewardRoot;
                default:
                    return controller.RewardRoot;
            }
        }

        /// <summary>
        /// Plays nothing in Chest context; the pack visual stays hidden.
        /// </summary>
        IEnumerator ShowController()
        {
            if (packType != PackType.Chest)
            {
                controller.gameObject.SetActive(true);
                SetObjectsActive(bookShineMeshes, packType == PackType.Book);
                SetObjectsActive(deckBoxShineMeshes, packType == PackType.Deck);
                PlayShowSound();
                controller.SetContext(currentContext);
                yield return controller.ShowEnumerator();
            }
        }

        /// <summary>
        /// The parameter reward hides the field of the same name. The card template is fetched at
        /// level 1.
        /// </summary>
        IEnumerator ShowCard(CardReward reward)
        {
            CardTemplate cardTemplate = cardConfigManager.Reference.GetCardTemplate(reward.TemplateId, 1);

            cardController.DisplayCard(new CardToRewardData
            {
                CardTemplate = cardTemplate,
                CardType = cardTemplate.CardType,
                CardRarity = cardTemplate.Rarity,
                CardKingdom = cardTemplate.Kingdom,
                IsNewCard = reward.NewCard
            });
            // Turning the object off and on again runs its OnDisable and OnEnable after the new
            // card data is set.
            cardController.gameObject.SetActive(false);
            cardController.gameObject.SetActive(true);

            // Not yielded on; the highlight is scheduled for 0.1 s later.
            Routine.WaitForSeconds(0.1f, cardController.ShowHighlight);

            // The sound is picked by rarity index, and its delay comes from the chest or the pack,
            // whichever is active.
            raritySounds[(int)cardTemplate.Rarity].PlayRandom((packType == PackType.Chest)
                ? chestController.RaritySoundDelay
                : controller.RaritySoundDelay);

            // currentState lets HideEnumerator tell whether a card is mid-reveal, waiting or
            // already hiding.
            currentState = CardShowState.Showing;
            yield return ShowContentController();

            // Reparented to this GUI so the card leaves the pack or chest root before its details
            // show.
            cardController.transform.SetParent(transform, true);
            cardController.ShowCardDetails();

            currentState = CardShowState.Waiting;

            yield return WaitForUserInput(0.2f, default(float?));

            currentState = CardShowState.Hiding;
            cardController.HideCard();

            yield return new WaitForSeconds(0.3f);
        }

        IEnumerator ShowContentController()
        {
            switch (packType)
            {
                case PackType.Chest:
                    yield return chestController.ShowContent();
                    break;
                default:
                    yield return controller.ShowContent();
                    break;
            }
        }

        /// <summary>
        /// Works like ShowCard but shows wildcardRoot with the rarity sprite, and drops the
        /// wildcard stack before waiting for input.
        /// </summary>
        IEnumerator ShowFusionCard(FusionStoneReward reward)
        {
            wildcardImage.sprite = wildcardRaritySprites[(int)reward.Rarity];

            cardController.DisplayCard(new CardToRewardData
            {
                RewardObject = wildcardRoot,
                CardTemplate = null,
                CardType = CardType.Wildcard,
                CardRarity = reward.Rarity,
                CardKingdom = Kingdom.None,
                IsNewCard = false
            });
            cardController.gameObject.SetActive(false);
            cardController.gameObject.SetActive(true);

            Routine.WaitForSeconds(0.1f, cardController.ShowHighlight);

            currentState = CardShowState.Showing;
            yield return ShowContentController();

            cardController.transform.SetParent(transform, true);
            cardController.ShowCardDetails();

            // Reset each time because the previous fusionstone card left the stack parented under
            // its card visuals.
            wildcardStack.transform.SetParent(transform, false);
            wildcardStack.transform.localPosition = stackPosition;
            wildcardStack.transform.localRotation = stackRotation;
            wildcardStack.transform.localScale = stackScale;
            wildcardStack.DisableAllStackObjects();

            yield return DropWildcards(reward.Amount);

            currentState = CardShowState.Waiting;

            yield return WaitForUserInput(0.5f, default(float?));

            // Attached to the card so the stack moves and hides along with it.
            wildcardStack.transform.SetParent(cardController.CardvisualsRootTransform, true);

            currentState = CardShowState.Hiding;
            cardController.HideCard();
            HideText();

            PlayDisappearWildcardSound();

            yield return new WaitForSeconds(0.3f);
        }

        /// <summary>
        /// Adds the stack objects and waits for their computed drop time. It then fades in the
        /// amount and pops its scale to 1.2, eases back to 1, and waits for input.
        /// </summary>
        IEnumerator DropWildcards(int amount)
        {
            wildcardStack.AddStackObjects(amount);

            PlayDropWildcardSound();

            float duration = wildcardStack.CalculateAnimationDuration(amount);
            yield return new WaitForSeconds(duration);

            amountText.text = amount.ToString();

            amountText.DOAlpha(1f, showDuration);
            amountText.transform.DOScale(1.2f, showDuration).SetEase(Ease.OutSine);

            foreach (TextMeshProUGUI text in additionalTexts)
            {
                text.DOAlpha(1f, showDuration);
            }

            yield return new WaitForSeconds(showDuration);

            amountText.transform.DOScale(1f, popDuration).SetEase(Ease.InCubic);

            yield return WaitForUserInput();
        }

        /// <summary>
        /// The instant form is used by Setup; the animated form runs after a fusionstone card. The
        /// 0.5 scale is where DropWildcards starts its pop.
        /// </summary>
        void HideText(bool instantaneous = false)
        {
            if (instantaneous)
            {
                amountText.alpha = 0f;
                amountText.transform.localScale = Vector3.one * 0.5f;

                foreach (TextMeshProUGUI text in additionalTexts)
                {
                    text.alpha = 0f;
                }
            }
            else
            {
                amountText.DOAlpha(0f, showDuration);
                amountText.transform.DOScale(0.5f, showDuration).SetEase(Ease.InSine);

                foreach (TextMeshProUGUI text in additionalTexts)
                {
                    text.DOAlpha(0f, showDuration);
                }
            }
        }

        /// <summary>
        /// Dispatches ten visual-change events 0.15 s apart, about 1.5 s in total.
        /// </summary>
        IEnumerator UpdateVisualsAfterDelays(CardVisuals cardVisuals)
        {
            int requestedUpdates = 10;
            float timePerUpdate = 0.15f;
            for (int i = 0; i < requestedUpdates; ++i)
            {
                yield return new WaitForSeconds(timePerUpdate);
                cardVisuals.DispatchCardVisualsChange();
            }
        }

        /// <summary>
        /// Not reset by Setup, so the alternation continues across rewards.
        /// </summary>
        int currentIndex = -1;

        private enum CardShowState
        {
            Showing,
            Waiting,
            Hiding
        }

        CardShowState currentState = CardShowState.Waiting;

        /// <summary>
        /// A card still showing gets 1 s to finish, and any shown card is hidden before the pack is
        /// hidden. A Hiding state skips this, since the card is already going away.
        /// </summary>
        public override IEnumerator HideEnumerator()
        {
            upgradeButton.gameObject.SetActive(false);
            // Removes the listener that ShowEnumerator added.
            upgradeButton.Instance.Button.onClick.RemoveAllListeners();

            PlayDisappearSound();

            if (currentState == CardShowState.Showing || currentState == CardShowState.Waiting)
            {
                if (currentState == CardShowState.Showing)
                {
                    yield return new WaitForSeconds(1f);
                }

                // Skipped if no card was shown, because currentIndex is still -1.
                if (currentIndex >= 0 && animationHolders[currentIndex] != null)
                {
                    animationHolders[currentIndex].HideCard();
                }
                
                yield return new WaitForSeconds(0.2f);
            }

            yield return HideController();

            for (int i = 0; i < animationHolders.Length; i++)
            {
                animationHolders[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Card and Chest wait for the current card animator's routine, while Book and Deck play
        /// their close animation. The pack visual is then deactivated if there is one.
        /// </summary>
        IEnumerator HideController()
        {
            switch (packType)
            {
                case PackType.Card:
                case PackType.Chest:
                    if (cardController != null && cardController.CurrentRoutine != null)
                        yield return cardController.CurrentRoutine;
                    break;
                case PackType.Book:
                case PackType.Deck:
                    yield return controller.CloseAndHideEnumerator();
                    break;
            }
            
            if (controller != null)
            {
                controller.gameObject.SetActive(false);
            }
        }

        public void PlayShowSound()
        {
            // Only this sound is null-checked; the other sound fields must be assigned.
            if (showSound != null)
            {
                showSound.PlayRandom(0);
            }
        }

        protected void PlayDropWildcardSound()
        {
            dropWildcardSound.PlayRandom(0);
        }

        protected void PlayDisappearWildcardSound()
        {
            disappearWildcardSound.PlayRandom(0);
        }

        public void PlayDisappearSound()
        {
            disappearSound.PlayRandom(0);
        }

        public void PlayUpgradeSound()
        {
            upgradeSound.PlayRandom(0);
        }
    }
}
