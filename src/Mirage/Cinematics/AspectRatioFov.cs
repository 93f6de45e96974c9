namespace Pelsara.Mirage.Cinematics
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Keeps the horizontal view fixed on screens narrower than swapAspectRatio, and the vertical
    /// fieldOfView on wider ones.
    /// </summary>
    [ExecuteInEditMode]
    public class AspectRatioFov : MonoBehaviour
    {
		#region Inspector

        [SerializeField]
        private float fieldOfView = 60;

        /// <summary>
        /// 0.5625 is 9/16, a portrait width over height.
        /// </summary>
        [SerializeField]
        private float swapAspectRatio = 0.5625f;

		#endregion

		private float widthFov;
		private float aspect;
		private Camera gameCamera;

        void Start()
        {
            gameCamera = GetComponent<Camera>();
            // Horizontal angle is computed once from the vertical angle at the swap ratio and
            // reused for narrower screens.
            widthFov = GetWidthFov(fieldOfView);
            gameCamera.fieldOfView = GetFov();
        }

        public void SetFov(float fov)
        {
            fieldOfView = fov;
            // Requires Start to have run, as gameCamera is set there; widthFov is not recomputed
            // here.
            gameCamera.fieldOfView = GetFov();
        }

        private float GetFov()
        {
            aspect = (float) Screen.width / Screen.height;

            // Below the swap ratio the vertical angle is widened so the horizontal angle stays at
            // widthFov.
            if (aspect < swapAspectRatio)
                return GetHeightFov(widthFov);

            return fieldOfView;
        }

        private float GetWidthFov(float heightFov)
        {
            // The vertical field of view the camera has.
            float cameraAngle = heightFov;
            // The screen width relative to a screen height of one.
            float screenSizeOtherAxis = swapAspectRatio;
            // With height 1 and width 0.5625 at 60 degrees, the result is about 36 degrees
            // horizontally.
            return GetAngleOnOtherAxis(1.0f, cameraAngle, screenSizeOtherAxis);
        }

        private float GetHeightFov(float widthFov)
        {
            // The horizontal field of view the camera should keep.
            float cameraAngle = widthFov;
            // Half of the screen size on each axis.
            float screenSize = Screen.width / 2.0f;
            float screenSizeOtherAxis = Screen.height / 2.0f;
            // Converts the stored horizontal angle to a vertical one for the current screen; e.g.
            // 36 degrees at 1080x2400 gives about 74.
            return GetAngleOnOtherAxis(screenSize, cameraAngle, screenSizeOtherAxis);
        }

        private static float GetAngleOnOtherAxis(float screenSize, float cameraAngle, float screenSizeOtherAxis)
        {
            // Works on half angles so each side forms a right triangle with the view axis.
            cameraAngle = cameraAngle / 2.0f;

            // Distance to the image plane where half the screen spans the given half angle.
            float lineOtherAxisLength = screenSize / Mathf.Tan(cameraAngle * Mathf.Deg2Rad);

            // Calculate the angle of the line showing how far the camera can see.
            float theta = Mathf.Atan(screenSizeOtherAxis / lineOtherAxisLength) * 2.0f;

            return theta * Mathf.Rad2Deg;
        }
    }
}
