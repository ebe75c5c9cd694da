/*
 * Keeps a process-wide registry that maps notification names to observers, guarded by a lock on
 * the dictionary. The constructor adds the new observer under each name, and Remove takes it out.
 * Post copies the list under the lock and calls the handlers outside it, so a handler can register
 * or remove observers without deadlock and without changing the delivery already under way.
 */
using System;
using System.Collections.Generic;

namespace NORSANEX.Notifications {

	/// <summary>
	/// Calls its handler for each notification posted under one of the names it is registered for.
	/// The handler runs on the posting thread.
	/// </summary>
	public class GenericObserver {

		static readonly Dictionary<string, List<GenericObserver>> _Observers = new Dictionary<string, List<GenericObserver>>();

		readonly Action<Notification> _Handler;

		public GenericObserver(Action<Notification> handler, params string[] names) {
			_Handler = handler;
			lock (_Observers) {
				foreach (string name in names) {
					List<GenericObserver> observers;
					if (!_Observers.TryGetValue(name, out observers))
						_Observers[name] = observers = new List<GenericObserver>();
					// A name given twice is skipped, so the handler runs only once for each
					// notification.
					if (!observers.Contains(this))
						observers.Add(this);
				}
			}
		}

		public void Remove(params string[] names) {
			lock (_Observers) {
				foreach (string name in names) {
					List<GenericObserver> observers;
					if (_Observers.TryGetValue(name, out observers))
						observers.Remove(this);
				}
			}
		}

		public static void Post(Notification notification) {
			GenericObserver[] observers;
			lock (_Observers) {
				List<GenericObserver> registered;
				if (!_Observers.TryGetValue(notification.name(), out registered))
					return;
				observers = registered.ToArray();
			}
			foreach (GenericObserver observer in observers)
				observer._Handler(notification);
		}

	}

}
