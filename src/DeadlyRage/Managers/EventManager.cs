/*
 * Event bus keyed by struct type: each type gets one entry holding two UnityEvents, and
 * TriggerEvent invokes every listener of that type. Listeners added with autoClear, the default,
 * are removed by ClearListeners, which GameManager calls when starting a scene transition; manual
 * listeners stay until RemoveListener. The dictionary is created in OnLoad, so calls before the
 * manager loads fail.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System.Collections.Generic;
using System;

namespace TorvaRio.DeadlyRage.Managers
{
	public class EventManager : Manager<IEventManager>, IEventManager
	{
		[FormerlySerializedAs("logEvent")] [SerializeField] private bool _logEvent;

		private Dictionary<Type, IEntryEvent> _eventDictionary;

		protected override void OnLoad(Context context)
		{
			_eventDictionary = new Dictionary<Type, IEntryEvent>();
		}

		public void ClearListeners()
		{
			foreach (IEntryEvent entryEvent in _eventDictionary.Values)
			{
				entryEvent.AutoClear();
			}
		}

		/// <summary>
		/// The entry for T is created on first use, so event types need no registration.
		/// </summary>
		public void AddListener<T>(UnityAction<T> listener, bool autoClear = true) where T : struct
		{
			IEntryEvent entryEvent;
			EntryEvent<T> entry;
			if (_eventDictionary.TryGetValue(typeof(T), out entryEvent))
			{
				entry = (EntryEvent<T>)entryEvent;
			}
			else
			{
				entry = new EntryEvent<T>();
				_eventDictionary.Add(typeof(T), entry);
			}

			if (autoClear)
			{
				entry.autoClearEvent.AddListener(listener);
			}
			else
			{
				entry.manualClearEvent.AddListener(listener);
			}
		}
		/// <summary>
		/// Removes from both lists, so the caller need not know how the listener was added; unknown
		/// types are ignored.
		/// </summary>
		public void RemoveListener<T>(UnityAction<T> listener) where T : struct
		{
			if (_eventDictionary.TryGetValue(typeof(T), out IEntryEvent entryEvent))
			{
				EntryEvent<T> entry = (EntryEvent<T>)entryEvent;
				entry.autoClearEvent.RemoveListener(listener);
				entry.manualClearEvent.RemoveListener(listener);
			}
		}
		/// <summary>
		/// Auto-clear listeners run before manual ones; a type with no entry is dropped without
		/// logging.
		/// </summary>
		public void TriggerEvent<T>(T eventData) where T : struct
		{
			if (_eventDictionary.TryGetValue(typeof(T), out IEntryEvent entryEvent))
			{
				EntryEvent<T> entry = (EntryEvent<T>)entryEvent;
				entry.autoClearEvent?.Invoke(eventData);
				entry.manualClearEvent?.Invoke(eventData);
				if (_logEvent)
				{
					Debug.Log("Event: " + eventData);
				}
			}
		}

		/// <summary>
		/// Concrete subclass because UnityEvent&lt;T&gt; is abstract and cannot be instantiated
		/// directly.
		/// </summary>
		[Serializable]
		private class CustomEvent<T> : UnityEvent<T>
		{
		}

		private class EntryEvent<T> : IEntryEvent
		{
			public UnityEvent<T> autoClearEvent = new CustomEvent<T>();
			public UnityEvent<T> manualClearEvent = new CustomEvent<T>();

			public void AutoClear()
			{
				autoClearEvent.RemoveAllListeners();
			}
		}
		/// <summary>
		/// Non-generic view so the dictionary can hold entries of any T.
		/// </summary>
		private interface IEntryEvent
		{
			void AutoClear();
		}
	}
}
