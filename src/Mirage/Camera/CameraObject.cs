/*
 * Registers a camera object with the camera controller on Start and again on each game scene
 * start; the controller enables or disables it by activating its game object.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.SceneManagement;
using UnityEngine;

namespace Pelsara.Mirage.Camera
{
    public class CameraObject : MonoBehaviour, IOnGameSceneStart
    {
        [SerializeField]
        private CameraController.Type type;
        [SerializeField]
        private new UnityEngine.Camera camera;


        private ServiceReference<CameraController> cameraController;

        public UnityEngine.Camera Camera
        {
            get { return camera; }
        }

        public CameraController.Type Type
        {
            get { return type; }
        }

        void Start()
        {
            cameraController.Reference.RegisterCamera(this);
        }

        /// <summary>
        /// Registering twice just replaces the controller's entry for this type and applies the
        /// enabled state again.
        /// </summary>
        public void OnGameSceneStart()
        {
            cameraController.Reference.RegisterCamera(this);
        }

        public void Enable(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
