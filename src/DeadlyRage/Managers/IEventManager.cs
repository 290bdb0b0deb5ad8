using UnityEngine.Events;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Type-keyed event bus: each event is a struct, and its listeners are found by that type.
	/// Listeners added with autoClear are dropped by ClearListeners; the others stay until removed.
	/// </summary>
	public interface IEventManager
	{
		void ClearListeners();
		void AddListener<T>(UnityAction<T> listener, bool autoClear = true) where T : struct;
		void RemoveListener<T>(UnityAction<T> listener) where T : struct;
		/// <summary>
		/// Called without an argument, the event carries the type's default value.
		/// </summary>
		void TriggerEvent<T>(T eventData = default) where T : struct;
	}
}
