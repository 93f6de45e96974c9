/*
 * Presents an enlarged, non-interactive view of a card over a fading background. Callers use the
 * static Show overloads. Each one gets the window instance from the window service, sets the card
 * visuals and optional collection card on it, runs the matching entry animation and opens it. From
 * a board tile, the card first plays the grid reveal routine and only then moves to
 * cardRootObject; from a world point, it moves there at once. Hide closes the window, and
 * OnWindowHide stops the tweens and routine and hands the card visuals back to the visuals
 * manager.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
	public class DetailedCardPopupWindow : Window, IOnWindowHide
	{
		/// <summary>
		/// Scale applied to the card once it reaches cardRootObject; with 1.4 the target scale is
		/// (1.4, 1.4, 1.4).
		/// </summary>
		[SerializeField]
		private float cardSizeMultiplier = 1.4f;

		[SerializeField]
		private Transform cardRootObject;

		[SerializeField]
		private CanvasGroup background;

		private ServiceReference<VisualsManager> visualsManager;

		/// <summary>
		/// Tile the card animates out of; the point-based overload sets it to null.
		/// </summary>
		private Tile positionToShowFrom;

		private Color outlineColor;

		private CardVisuals cardVisuals;

		private CollectionCard collectionCard;

		private bool animating;

		private Routine showRoutine;

		public static void Show(CardVisuals cardVisuals, Tile origin, CollectionCard collectionCard = null)
		{
			ServiceReference<IWindowService> serviceReference = default(ServiceReference<IWindowService>);
			DetailedCardPopupWindow window = serviceReference.Reference.GetWindow<DetailedCardPopupWindow>();
			window.cardVisuals = cardVisuals;
			window.collectionCard = collectionCard;
			window.positionToShowFrom = origin;
			window.DisplayFromTile();
			window.Open();
		}

		public static void Show(CardVisuals cardVisuals, Vector3 startPoint, CollectionCard collectionCard = null)
		{
			ServiceReference<IWindowService> serviceReference = default(ServiceReference<IWindowService>);
			DetailedCardPopupWindow window = serviceReference.Reference.GetWindow<DetailedCardPopupWindow>();
			// The card is placed at the start point before Display, so the move to cardRootObject
			// begins from there.
			cardVisuals.transform.position = startPoint;
			window.cardVisuals = cardVisuals;
			window.collectionCard = collectionCard;
			window.positionToShowFrom = null;
			window.Display();
			window.Open();
		}

		public static void Hide()
		{
			ServiceReference<IWindowService> serviceReference = default(ServiceReference<IWindowService>);
			serviceReference.Reference.GetWindow<DetailedCardPopupWindow>().Close();
		}

		private void Display()
		{
			cardVisuals.SetGraphicsSize(Pelsara.Mirage.UI.Visualizers.CardVisuals.Size.Big);
			// Scale starts at zero, so the card grows toward the multiplied target as it moves.
			cardVisuals.transform.localScale = Vector3.zero;
			background.alpha = 0f;
			cardVisuals.AnimateTo(0.33f, cardRootObject, null, Vector3.one * cardSizeMultiplier, true, Pelsara.Mirage.UI.Visualizers.CardVisuals.Size.None, -1f, Ease.OutQuad, false);
			background.DOFade(1f, 0.3f);
			cardVisuals.SetInteractable(false);
			cardVisuals.gameObject.SetActive(true);
			cardVisuals.SetAlpha(1f, 0.1f);
		}

		private void DisplayFromTile()
		{
			cardVisuals.SetGraphicsSize(Pelsara.Mirage.UI.Visualizers.CardVisuals.Size.Big);
			cardVisuals.transform.localScale = Vector3.zero;
			animating = true;
			background.alpha = 0f;
			showRoutine = AnimateCardOnGrid.ShowCardFromGridUnit(cardVisuals, positionToShowFrom, 0f);
			// The move to cardRootObject and the background fade wait until the grid reveal
			// finishes, and animating stays true until then.
			showRoutine.OnFinishedEvent += delegate
			{
				cardVisuals.AnimateTo(0.33f, cardRootObject, null, Vector3.one * cardSizeMultiplier, true, Pelsara.Mirage.UI.Visualizers.CardVisuals.Size.None, -1f, Ease.OutQuad, false);
				background.DOFade(1f, 0.3f);
				animating = false;
			};
			cardVisuals.SetInteractable(false);
			cardVisuals.gameObject.SetActive(true);
			cardVisuals.SetAlpha(1f, 0.1f);
		}

		public void OnWindowHide()
		{
			background.alpha = 0f;
			background.DOKill();
			// The reveal routine is stopped and the grid animation reset before the card visuals
			// are released to the visuals manager.
			showRoutine.Kill();
			AnimateCardOnGrid.Reset();
			visualsManager.Reference.ReleaseCardVisuals(cardVisuals);
		}
	}
}
