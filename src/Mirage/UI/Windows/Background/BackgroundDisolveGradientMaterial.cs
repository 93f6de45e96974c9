/*
 * Drives a gradient shader on this object's UI Image from inspector fields: one base color plus
 * five positioned color bands. It builds its own material, picks the shader by gradient type, and
 * copies every field into the material on Awake, on inspector changes and on every Update. Update
 * runs in edit mode as well. FadeToColor animates the color fields through a routine, and each
 * Update then sends the current values to the material.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.Routines;

namespace Pelsara.Mirage.UI.Windows.Background
{
    [ExecuteInEditMode]
    public class BackgroundDisolveGradientMaterial : MonoBehaviour
    {
        public enum GradientType
        {
            HorizontalDissolveAlpha, RadialMultiplied
        }

        /// <summary>
        /// Read only when a new material is built, so changing it afterwards does not swap the
        /// shader while the existing material is kept.
        /// </summary>
        [SerializeField] GradientType gradientType;

        Image image;
        /// <summary>
        /// Material built here; the Initialize guard compares it with the image's current material
        /// to decide whether to rebuild.
        /// </summary>
        Material material;

        [SerializeField] Color color;
        [SerializeField, Range(0.0f, 1.0f)] float gradientSoftness;

        [SerializeField] Color color1;
        /// <summary>
        /// The position and size ranges only limit the inspector sliders; the values reach the
        /// shader unchanged.
        /// </summary>
        [SerializeField, Range(-1.0f, 2.0f)] float color1Pos;
        [SerializeField, Range(-1.0f, 1.0f)] float color1Size;

        [SerializeField] Color color2;
        [SerializeField, Range(-1.0f, 2.0f)] float color2Pos;
        [SerializeField, Range(-1.0f, 1.0f)] float color2Size;

        [SerializeField] Color color3;
        [SerializeField, Range(-1.0f, 2.0f)] float color3Pos;
        [SerializeField, Range(-1.0f, 1.0f)] float color3Size;

        [SerializeField] Color color4;
        [SerializeField, Range(-1.0f, 2.0f)] float color4Pos;
        [SerializeField, Range(-1.0f, 1.0f)] float color4Size;

        [SerializeField] Color color5;
        [SerializeField, Range(-1.0f, 2.0f)] float color5Pos;
        [SerializeField, Range(-1.0f, 1.0f)] float color5Size;
        
        /// <summary>
        /// The running fade, stopped before a new one starts so two fades do not write the colors
        /// together.
        /// </summary>
        Routine fadeRoutine = null;

        private void Awake()
        {
            Initialize();
            SetMaterialSettings();
        }

        private void Initialize()
        {
            // The existing material is reused only while the image still holds it. If either
            // cached field is empty or the image's material was replaced, a new material is built.
            // SetMaterialSettings calls back into Initialize, and this early return ends that
            // round trip after the first build.
            if (this.image != null && this.image.material != null &&
                this.image.material == this.material)
            {
                return;
            }

            this.image = this.GetComponent<Image>();
            this.material = new Material(GetShader());
            this.image.material = material;

            SetMaterialSettings();
        }

        private Shader GetShader()
        {
            // Fallback shader name, used if gradientType holds a value that neither case matches.
            var shaderName = "Mirage/UI/DissolveGradient";

            switch (this.gradientType)
            {
                case GradientType.HorizontalDissolveAlpha:
                    shaderName = "Mirage/UI/DissolveGradientDissolveAlpha";
                    break;
                case GradientType.RadialMultiplied:
                    shaderName = "Mirage/UI/DissolveRadialMultiplied";
                    break;
                default:
                    break;
            }

            return Shader.Find(shaderName);
        }

        public void FadeToColor(float duration, BackgroundColorData colorData)
        {
            if (fadeRoutine != null) { fadeRoutine.Stop(); }

            // Snapshot taken before the routine starts, so the fade runs from wherever a previous
            // fade was stopped.
            BackgroundColorData startColor = GetCurrentColor();

            fadeRoutine = Routine.UpdateSeconds(duration, timer =>
            {
                // At a NormalizedTime of 0.5, each color sits halfway between the snapshot and the
                // target; positions, sizes and softness stay unchanged.
                SetColor(LerpColor(startColor, colorData, timer.NormalizedTime));
            });
        }

        private void SetColor(BackgroundColorData colorData)
        {
            // Only the base color's RGB is copied, so its alpha keeps its current value; the five
            // band colors are copied whole.
            color.r = colorData.color.r;
            color.g = colorData.color.g;
            color.b = colorData.color.b;
            color1 = colorData.color1;
            color2 = colorData.color2;
            color3 = colorData.color3;
            color4 = colorData.color4;
            color5 = colorData.color5;
        }

        private BackgroundColorData GetCurrentColor()
        {
            return new BackgroundColorData
            {
                color = color,
                color1 = color1,
                color2 = color2,
                color3 = color3,
                color4 = color4,
                color5 = color5,
            };
        }

        private BackgroundColorData LerpColor(BackgroundColorData a, BackgroundColorData b, float value)
        {
            return new BackgroundColorData
            {
                color = Color.Lerp(a.color, b.color, value),
                color1 = Color.Lerp(a.color1, b.color1, value),
                color2 = Color.Lerp(a.color2, b.color2, value),
                color3 = Color.Lerp(a.color3, b.color3, value),
                color4 = Color.Lerp(a.color4, b.color4, value),
                color5 = Color.Lerp(a.color5, b.color5, value)
            };
        }

        private void OnValidate()
        {
            SetMaterialSettings();
        }

        private void Update()
        {
            SetMaterialSettings();
        }

        private void SetMaterialSettings()
        {
            Initialize();

            material.SetColor("_Color", color);
            material.SetFloat("_GradientSoftness", gradientSoftness);

            material.SetColor("_Color1", color1);
            material.SetFloat("_Color1Pos", color1Pos);
            material.SetFloat("_Color1Size", color1Size);

            material.SetColor("_Color2", color2);
            material.SetFloat("_Color2Pos", color2Pos);
            material.SetFloat("_Color2Size", color2Size);

            material.SetColor("_Color3", color3);
            material.SetFloat("_Color3Pos", color3Pos);
            material.SetFloat("_Color3Size", color3Size);

            material.SetColor("_Color4", color4);
            material.SetFloat("_Color4Pos", color4Pos);
            material.SetFloat("_Color4Size", color4Size);

            material.SetColor("_Color5", color5);
            material.SetFloat("_Color5Pos", color5Pos);
            material.SetFloat("_Color5Size", color5Size);
        }
    }
}
