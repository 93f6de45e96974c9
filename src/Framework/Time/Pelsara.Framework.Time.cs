/*
 * Controller for the global time scale. It exposes the current, normal and previous values,
 * supports pause, resume and reset, and changes the scale gradually either by lerp between two
 * values or by following an AnimationCurve. Listeners get the controller and a scale value through
 * OnTimeScaleChangedEvent.
 */
using UnityEngine;

namespace Pelsara.Framework.Time
{
	public interface ITimeScaleController
	{
		event TimeScaleChangedDelegate OnTimeScaleChangedEvent;

		float CurrentTimeScale
		{
			get;
		}

		float NormalTimeScale
		{
			get;
		}

		float PreviousTimeScale
		{
			get;
		}

		bool IsPaused
		{
			get;
		}

		void SetTimeScale(float newTimeScale);

		void PauseGame();

		void ResumeGame();

		void ResetTimeScale();

		void LerpTimeScale(float from, float to, float lerpDuration);

		void LerpCurrentTimeScaleTo(float to, float lerpDuration);

		void AnimateTimeScale(AnimationCurve animation);
	}

	public delegate void TimeScaleChangedDelegate(ITimeScaleController timeScaleController, float timeScale);
}
