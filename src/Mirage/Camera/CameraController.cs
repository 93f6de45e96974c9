/*
 * Keeps one camera object per camera type and makes sure only the active type's camera object is
 * enabled, starting with the particle background camera.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Camera
{
    public class CameraController
    {
        public enum Type
        {
            MainMenu,
            InGame,
            Rewards,
            ParticleBackground,
        }

        private Dictionary<Type, CameraObject> camerasByType = new Dictionary<Type, CameraObject>();
        private Type activeCamera = Type.ParticleBackground;

        /// <summary>
        /// Throws KeyNotFoundException if no camera of the active type is registered.
        /// </summary>
        public UnityEngine.Camera ActiveCamera
        {
            get
            {
                return camerasByType[activeCamera].Camera;
            }
        }

        public void RegisterCamera(CameraObject camera)
        {
            // A later registration for the same type replaces the earlier one.
            camerasByType[camera.Type] = camera;
            camera.Enable(camera.Type == activeCamera);
        }

        public void SwitchToCamera(Type type)
        {
            activeCamera = type;

            // Iterates over a copy because destroyed camera objects, which compare equal to null,
            // are removed from the dictionary during the loop.
            var cameraObjs = camerasByType.Values.ToList();
            for (int i = cameraObjs.Count - 1; i >= 0; i--)
            {
                if (cameraObjs[i] == null)
                {
                    UnregisterCamera(cameraObjs[i]);
                }
                else
                {
                    cameraObjs[i].Enable(cameraObjs[i].Type == type);
                }
            }
        }

        private void UnregisterCamera(CameraObject camera)
        {
            camerasByType.Remove(camera.Type);
        }
    }
}
