/*
 * When its window gains focus, asks the background controller to switch to the background chosen
 * in the inspector, which queues a crossfade.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.Camera
{
    public class SetBackgroundColor : MonoBehaviour, IOnWindowFocus
    {
        [SerializeField]
        private Background background;

        private ServiceReference<BackgroundController> backgroundController;

        public void OnWindowFocus()
        {
            backgroundController.Reference.SetBackground(background);
        }
    }
}
