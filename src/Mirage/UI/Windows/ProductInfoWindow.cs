/*
 * Shows details of a shop product or a reward in a window. Both static Show overloads fetch the
 * window from IWindowService, open it and pass an IProduct to the visualizer. The close button and
 * the back button share a single close path.
 */
namespace Pelsara.Mirage.UI.Windows
{
  using Framework.Core;
  using Framework.UserInterface;
  using Mirage.IAP;
  using Mirage.Multiplayer.Socket.MessageData;
  using Mirage.UI.Windows.Shop;
  using UnityEngine;
  using UnityEngine.UI;

  public class ProductInfoWindow : Window, IOnWindowInitialized, IOnBackButtonPressed
  {
    [SerializeField] private ProductInfoVisualizer productVisualizer;
    [SerializeField] private Button closeButton;

    public void OnWindowInitialized(Window window)
    {
      closeButton.onClick.AddListener(() => window.Close());
    }

    public static void Show(IProduct product)
    {
      ProductInfoWindow window = ServiceLocator.Service<IWindowService>.Instance.GetWindow<ProductInfoWindow>();
      window.Open();
      window.OpenWithCard(product);
    }

    public static void Show(RewardConfigData rewardConfig, string rewardId)
    {
      ProductInfoWindow window = ServiceLocator.Service<IWindowService>.Instance.GetWindow<ProductInfoWindow>();
      // A reward has no product of its own, so it is wrapped in a ProductConfigData that holds
      // only the rewards, then in a ShopProduct under the given ID.
      var rewardProduct = new ProductConfigData {rewards = rewardConfig};
      var rewardWrapper = new ShopProduct(rewardId, rewardProduct);

      rewardWrapper.Initialize(0);

      window.Open();
      window.OpenWithCard(rewardWrapper);
    }

    public void OpenWithCard(IProduct product)
    {
      productVisualizer.Initialize(product);
      productVisualizer.Display();
    }

    public void OnBackButtonPressed()
    {
      // Invoking the close button's onClick runs the same close listener as a tap.
      closeButton.onClick.Invoke();
    }
  }
}
