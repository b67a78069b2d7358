/*
 * Type-keyed event bus: AddListener wraps each typed handler in an untyped one that casts back to
 * T, remembers that wrapper per handler so RemoveListener can find it, and combines the wrappers
 * per event type. Raise looks up the event's exact runtime type, so handlers registered for a base
 * type never receive subclass events.
 */
using System;
using System.Collections.Generic;

public class Events
{
	public delegate void EventDelegate<T>(T e) where T : GameEvent;

	private delegate void EventDelegate(GameEvent e);

	private static Events instanceInternal;

	private Dictionary<Type, EventDelegate> delegates = new Dictionary<Type, EventDelegate>();

	/// <summary>
	/// Maps each caller's handler to its wrapper; a handler already present is ignored, even when
	/// added again under another T.
	/// </summary>
	private Dictionary<Delegate, EventDelegate> delegateLookup = new Dictionary<Delegate, EventDelegate>();

	public static Events instance
	{
		get
		{
			if (instanceInternal == null)
			{
				instanceInternal = new Events();
			}
			return instanceInternal;
		}
	}

	public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		if (!delegateLookup.ContainsKey(del))
		{
			EventDelegate eventDelegate = delegate(GameEvent e)
			{
				del((T)e);
			};
			delegateLookup[del] = eventDelegate;
			EventDelegate value = default(EventDelegate);
			if (delegates.TryGetValue(typeof(T), out value))
			{
				EventDelegate eventDelegate2 = (!(value != null)) ? null : ((EventDelegate)value);
				// Combine appends, so handlers run in subscription order; if one throws, the ones
				// after it are skipped.
				delegates[typeof(T)] = (EventDelegate)((EventDelegate)MulticastDelegate.Combine(eventDelegate2, eventDelegate));
			}
			else
			{
				delegates[typeof(T)] = eventDelegate;
			}
		}
	}

	public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		EventDelegate value = default(EventDelegate);
		if (delegateLookup.TryGetValue(del, out value))
		{
			EventDelegate current = default(EventDelegate);
			if (delegates.TryGetValue(typeof(T), out current))
			{
				current -= value;
				// Removing the key once the last handler is gone keeps Raise from invoking a null
				// delegate.
				if (current == null)
				{
					delegates.Remove(typeof(T));
				}
				else
				{
					delegates[typeof(T)] = current;
				}
			}
			delegateLookup.Remove(del);
		}
	}

	public void Raise(GameEvent e)
	{
		EventDelegate value = default(EventDelegate);
		if (delegates.TryGetValue(e.GetType(), out value))
		{
			value(e);
		}
	}
}
