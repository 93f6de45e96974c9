/*
 * Typed publish-subscribe contract: listeners register per IEventData type, and Invoke takes an
 * owner object and an includeSelf flag that defaults to false.
 */
using System;

namespace Pelsara.Framework.Core.EventTracking
{
	public interface IEventTracker
	{
		void Invoke<T>(object owner, T data, bool includeSelf = false) where T : IEventData;

		void AddListener<T>(Action<T> callback) where T : IEventData;

		void RemoveListener<T>(Action<T> callback) where T : IEventData;

		void RemoveListener(object owner);
	}
}
