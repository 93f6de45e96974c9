/*
 * Shows the current deck as a row of card visualizers placed on fixed slot positions, and animates
 * the row when cards are added or removed. OnGameSceneStart must run first to create one slot per
 * deck-size entry. Display then rebuilds the row, using changedCard (set just before the call) or
 * removedIndex (set when a card is picked out) to decide which cards slide and from where.
 * DragSelector events drive the rest: selecting pops up a large preview, deselecting sends it
 * back, picking hands it to the window pointer's drag, and clicks remove a card or open its info.
 * The list and visualizer fields filled by Display are shared by all these handlers.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.UI.Visualizers;


namespace Pelsara.Mirage.UI.Windows.Collection
{

  public class ConstructDeckPanel : MonoBehaviour, IOnGameSceneStart
  {

    [SerializeField] private LayoutGroup layoutGroup;
    [SerializeField] private GameObject prefabObject;

    [SerializeField] private GameObject slotPreview;
    [SerializeField] private Text cardAmountText;
    [SerializeField] private Color rightAmountColor, wrongAmountColor;
    [SerializeField] private DragSelector dragSelector;

    [SerializeField] private Image kingdomImage;
    [SerializeField] private Image[] backgroundImages;

    [SerializeField] private Transform exitAnimationNode;

    /// <summary>
    /// Sorted position of the card just added, or the index of the card just picked out; -1 means
    /// none. DeckCardCreated reads them while Display populates the row.
    /// </summary>
    private int newIndex = -1;
    private int removedIndex = -1;
    /// <summary>
    /// Id of the card being added. Display consumes it once to find newIndex, then clears it.
    /// </summary>
    private string changedCard = "";

    private ServiceReference<ICardCollectionManager> cardCollectionManager = new ServiceReference<ICardCollectionManager>();
    private ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>();
    private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();
    private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
    private ServiceReference<PlatformService> platformService = new ServiceReference<PlatformService>();
    
    private List<CollectionCard> cardsInDeck;
    private List<DeckCardVisualizer> deckCards;
    private List<Transform> slotPositions;

    //drag select
    private CardVisuals selectedCardVisuals;
    /// <summary>
    /// Last index reported by OnSelectItem, stored even when out of range; ReturnDraggedCard relies
    /// on it.
    /// </summary>
    private int selectedIndex;

    public string ChangedCard
    {
      set { changedCard = value; }
    }

    private Sequence cardSequence;
    private DeckEditWindow deckEditWindow;


    public void Initialize(DeckEditWindow window)
    {
      deckEditWindow = window;

      dragSelector.OnClickItemEvent += OnClickItem;
      dragSelector.OnSelectItemEvent += OnSelectItem;
      dragSelector.OnDeselectItemEvent += OnDeselectItem;
      dragSelector.OnItemPickedEvent += OnItemPicked;
    }

    public void OnGameSceneStart()
    {
      int deckSize = GeneralConfig.GetDeckSize();
      dragSelector.SetNumberOfItems(deckSize);

      slotPositions = new List<Transform>();
      for (int i = 0; i < deckSize; i++)
      {
        GameObject slot = Instantiate(slotPreview);
        // Passing false keeps local layout values, so the layout group positions each copy.
        // slotPreview serves only as the template.
        slot.transform.SetParent(slotPreview.transform.parent, false);
        slot.SetActive(true);

        slotPositions.Add(slot.transform);
      }
    }


    public void Display(DeckTemplate deckTemplate)
    {
      // Forces the layout now, so the slot local positions are final before DeckCardCreated copies
      // them.
      LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)slotPreview.transform.parent);
      cardAmountText.text = string.Format("{0} / {1}", deckTemplate.Count, GeneralConfig.GetDeckSize());
      cardAmountText.color = deckTemplate.Count == GeneralConfig.GetDeckSize() ? rightAmountColor : wrongAmountColor;

      cardsInDeck = new List<CollectionCard>();
      for (int i = 0; i < deckTemplate.CardIds.Count; i++)
      {
        cardsInDeck.Add(cardCollectionManager.Reference.GetCard(deckTemplate.CardIds[i]));
      }

      // Cost-then-name order defines the indices shared by slots, deckCards and the DragSelector.
      cardsInDeck = cardsInDeck.Sort(CardElement.Cost, CardElement.Name);

      newIndex = -1;
      for (int i = 0; i < cardsInDeck.Count; i++)
      {
        if (cardsInDeck[i].CardId == changedCard)
        {
          newIndex = i;
          break;
        }
      }

      // Cleared so a later Display without a new addition plays no add animation.
      changedCard = "";
      List<IVisualizableAsCard> cards = cardsInDeck.Select(card => (IVisualizableAsCard)card).ToList();
      // Jumps any running row animation to its end before a new sequence is built.
      if(cardSequence != null) cardSequence.Complete();
      cardSequence = DOTween.Sequence();
      // Populate calls DeckCardCreated for each card, which inserts tweens into cardSequence; the
      // sequence plays only after every card has added its tweens.
      deckCards = layoutGroup.Populate<IVisualizableAsCard, DeckCardVisualizer>(cards, prefabObject, DeckCardCreated);
      cardSequence.Play();

      // Reset only after Populate, because DeckCardCreated needed the value during it.
      removedIndex = -1;

      kingdomImage.sprite = deckTemplate.Kingdom.GetVisuals().Icon;
      for (int i = 0; i < backgroundImages.Length; i++)
      {
        backgroundImages[i].color = deckTemplate.Kingdom.GetVisuals().DeckColor;
      }
    }

    private void DeckCardCreated(DeckCardVisualizer deckCard)
    {
      // The sibling index serves as the slot index, so each card snaps to its slot before any
      // animation.
      int i = deckCard.transform.GetSiblingIndex();
      deckCard.transform.localPosition = slotPositions[i].localPosition;
      Vector3 endPosition = deckCard.transform.localPosition;

      // With no addition or removal pending, cards just sit in their slots.
      if (newIndex == -1 && removedIndex == -1) return;

      if (removedIndex != -1)
      {
        // Removal: cards at or after the removed index start one slot to the right and slide left.
        // With removedIndex 3, card 3 starts at slot 4 after 0.125 s and card 5 after 0.175 s.
        // Earlier cards start at their own slot, so they do not move.
        float delay = (i + 1) - removedIndex;
        if (delay > 0) endPosition = slotPositions[i + 1].localPosition;
        delay *= 0.025f;
        delay += 0.1f;

        deckCard.Fade(0.3f, 1f);
        // From() treats endPosition as the start and the current slot position as the destination.
        cardSequence.Insert(Mathf.Abs(delay), deckCard.transform.DOLocalMove(endPosition, 0.2f).From());
      }
      else
      {
        if (i == newIndex)
        {
          deckCard.SetAlpha(0);
          deckCard.Fade(0.3f, 1f);

          Vector3 offsetDirection = platformService.Reference.IsDesktop ? Vector3.left : Vector3.up;
          // The new card flies 280 units in from the left on desktop, or from above otherwise,
          // with a back ease over 0.6 s.
          cardSequence.Insert(0f, deckCard.transform.DOLocalMove(deckCard.transform.localPosition + offsetDirection * 280, 0.6f).From().SetEase(Ease.InOutBack));
        }
        else
        {
          // Addition: cards after newIndex start one slot to the left and slide right, staggered
          // by 0.025 s per slot (two slots after, 0.05 s). Earlier cards start at their own slot
          // and stay put.
          float delay = i - newIndex;
          if (delay > 0) endPosition = slotPositions[i - 1].localPosition;
          delay *= 0.025f;

          cardSequence.Insert(Mathf.Abs(delay), deckCard.transform.DOLocalMove(endPosition, 0.2f).From());
        }
      }
    }

    private void OnClickItem(PointerEventData pointerEventData, int index)
    {
      // Clicks on indices outside the deck, such as empty slots, are ignored.
      if (!cardsInDeck.IsIndexInRange(index)) return;
     
      if (platformService.Reference.IsDesktop)
      {
        switch (pointerEventData.button)
        {
          case PointerEventData.InputButton.Left:
            // Captured in a local so the delayed callback looks up this same card.
            CollectionCard card = cardsInDeck[index];
            AnimateFromDeckToCollection(card.CardId);
            OnDeselectItem(index);
            deckEditWindow.RemoveCardFromDeck(cardsInDeck[index].CardId);
            // After 0.15 s, the matching collection visualizer plays its return animation, unless
            // it is missing or faded out.
            Routine.WaitForSeconds(0.15f, ()=>
              {
                DeckEditCollectionCard visualizer = deckEditWindow.CardsPanel.GetVisualizer(card);
                if (visualizer != null && !visualizer.IsFadedOut) visualizer.ReturnCard();
              }
            );
            break;
          case PointerEventData.InputButton.Right:
            OnDeselectItem(index);
            // Right click opens card info and releases the selector's mouse hold.
            CardInfoWindow.Show(cardsInDeck[index]);
            dragSelector.ReleaseMouse();
            break;
        }
   
      }
      else
      {
        // On non-desktop platforms any click only opens card info.
        CardInfoWindow.Show(cardsInDeck[index]);
      }
     
      
    }


    private void AnimateFromDeckToCollection(string deckCardId)
    {
      DeckCardVisualizer visualizer = GetDeckCardVisualizer(deckCardId);
      // The copy lives under exitAnimationNode so it can slide out while the real row is rebuilt.
      // It is destroyed after 0.3 s, the length of its move.
      DeckCardVisualizer copy = Instantiate(visualizer, exitAnimationNode);
      float delay = 0.3f;

      copy.SetAlpha(1);
      copy.Fade(0.2f, 0);
      copy.transform.DOLocalMove(copy.transform.localPosition + Vector3.left * 300, delay).SetEase(Ease.Flash);
      Routine.WaitForSeconds(delay, () => Destroy(copy.gameObject));
    }

    private void OnSelectItem(int index)
    {
      selectedIndex = index;
      // selectedIndex is stored before this range check, so it can hold an invalid index.
      if (index < 0 || index >= cardsInDeck.Count) return;

      selectedCardVisuals = visualsManager.Reference.GetCardVisuals(cardsInDeck[index], CardVisuals.Size.Big);
      selectedCardVisuals.ShowAt(deckCards[index].transform, default(Vector3), 0.2f);

      Vector3 offsetDirection = platformService.Reference.IsDesktop ? Vector3.left : Vector3.up;

      if (platformService.Reference.IsDesktop)
      {
        // On desktop the preview takes no input and lets raycasts through, so pointer events still
        // reach the deck row beneath it.
        selectedCardVisuals.SetInteractable(false);
        selectedCardVisuals.GetComponent<CanvasGroup>().blocksRaycasts = false;
      }
      
      // The preview moves 650 units toward the selector's popup anchor and grows to 1.4× scale
      // over 0.4 s.
      selectedCardVisuals.AnimateTo(0.4f, dragSelector.SelectedPopupAnchor, offsetDirection * 650, Vector3.one * 1.4f, false, CardVisuals.Size.None, 1f, Ease.OutQuad);

      float alpha = platformService.Reference.IsDesktop ? 0.4f : 0f;
      // The slot card dims to 0.4 on desktop and hides fully elsewhere while the preview is up.
      deckCards[index].Fade(0.1f, alpha, 0f);
    }

    private void OnDeselectItem(int index)
    {
      if (index < 0 || index >= cardsInDeck.Count) return;
      // Out-of-range indices are ignored, as in OnSelectItem.
      ResetSelectedCardToSlot(index);
    }

    private void ResetSelectedCardToSlot(int index)
    {
      if (selectedCardVisuals == null) return;

      // The preview shrinks back into its slot. The local copy ensures the delayed release frees
      // this instance even if a new selection replaces selectedCardVisuals, and the 0.3 s delay
      // matches the tween.
      selectedCardVisuals.AnimateTo(0.3f, deckCards[index].transform, null, new Vector3(0.18f, 0.5f, 1), true, CardVisuals.Size.None, 0f, Ease.OutQuad);
      CardVisuals copyCardVisuals = selectedCardVisuals;
      Routine.WaitForSeconds(0.3f, () => visualsManager.Reference.ReleaseCardVisuals(copyCardVisuals));

      deckCards[index].Fade(0.03f, 1f, 0.1f);
    }


    private void OnItemPicked(PointerEventData eventData, int index)
    {
      if (index < 0 || index >= cardsInDeck.Count) return;
      // Redirecting pointerDrag makes later drag events go to the preview. Setting removedIndex
      // makes the next Display animate the gap closing.
      eventData.pointerDrag = selectedCardVisuals.gameObject;
      deckEditWindow.Pointer.StartDrag(selectedCardVisuals, eventData);

      removedIndex = index;
    }


    public void ReturnDraggedCard()
    {
      // Uses the index from the last selection; selectedCardVisuals must still hold that preview.
      DeckCardVisualizer selectedCard = deckCards[selectedIndex];
      selectedCardVisuals.AnimateTo(0.4f, selectedCard.transform, null, new Vector3(0.18f, 0.5f, 1), true, CardVisuals.Size.None, 0f, Ease.OutExpo);
      CardVisuals copyCardVisuals = selectedCardVisuals;
      Routine.WaitForSeconds(0.3f, () => visualsManager.Reference.ReleaseCardVisuals(copyCardVisuals));

      selectedCard.SetAlpha(0);
      selectedCard.Fade(0.3f, 1f);

      Vector3 offsetDirection = platformService.Reference.IsDesktop ? Vector3.left : Vector3.up;
      // The slot card reappears by flying in from 300 units away while the preview shrinks back.
      selectedCard.transform.DOLocalMove(selectedCard.transform.localPosition + offsetDirection * 300, 0.6f).From().SetEase(Ease.InOutBack);

      // Cleared so the next Display does not treat the returned card as removed.
      removedIndex = -1;
    }

    public DeckCardVisualizer GetDeckCardVisualizer(string cardId)
    {
      // Linear search that returns the first visualizer whose card id matches, or null when none
      // does.
      for (int i = 0; i < deckCards.Count; i++)
      {
        if (deckCards[i].Item.CardId == cardId) return deckCards[i];
      }

      return null;
    }

    public void Cleanup()
    {
      // Removes the visualizers that the layout group created for the row.
      layoutGroup.Clear();
    }
  }

}
