using System;
using TMPro;
using UnityEngine;

namespace Pelsara.UI.Widgets.Generic
{
    /// <summary>
    /// Counts down to a point in time, showing the time left as hours, minutes and seconds; it
    /// stops at zero.
    /// </summary>
    public class TimerDisplay : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI timerText;

        private DateTime end;
        private bool running;

        public void StartTimer(DateTime end)
        {
            this.end = end;
            running = true;
            Update();
        }

        public void Reset()
        {
            running = false;
            timerText.text = string.Empty;
        }

        private void Update()
        {
            if (!running)
            {
                return;
            }

            TimeSpan left = end - DateTime.Now;
            if (left < TimeSpan.Zero)
            {
                left = TimeSpan.Zero;
            }

            timerText.text = $"{(int)left.TotalHours:00}:{left.Minutes:00}:{left.Seconds:00}";
        }
    }
}
