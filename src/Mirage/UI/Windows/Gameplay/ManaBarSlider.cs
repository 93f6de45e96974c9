/*
 * Shows a mana value clamped to 0..20 through a slider fill and a scaled transform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class ManaBarSlider: MonoBehaviour
    {
        [SerializeField]
        private RectTransform scaleTransform;

        [SerializeField]
        private float scaleToValue;
        
        [SerializeField]
        private Slider slider;

        [SerializeField]
        private float mana;

        private void OnValidate()
        {
            // Reapplies the inspector value whenever it is edited.
            SetMana(mana);
        }

        public void SetMana(float value)
        {
            mana = Mathf.Clamp(value, 0, 20);
            
            // Maps mana 1..20 onto scaleToValue..1; with scaleToValue 0.2 and mana 10,
            // (9/19)*0.8+0.2 ≈ 0.58. Below 1 mana, Max holds it at scaleToValue.
            float value1 = (mana-1) / (20-1) * (1 - scaleToValue) + scaleToValue;
            slider.value = Mathf.Max(scaleToValue, value1);

            // Scales from 0 to full between 0 and 1 mana, then stays full.
            float scale = Mathf.Min(1, mana);
            scaleTransform.localScale = Vector3.one * scale;
        }

        public float GetMana()
        {
            return mana;
        }
    }
    
}
