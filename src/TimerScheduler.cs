using System;
using System.Collections.Generic;
using UnityEngine;

// Delayed calls in real time (they run while ads pause the game); UnityCallSDK ticks it every frame.
public static class TimerScheduler
{
	private struct Entry
	{
		public float due;
		public Action action;
	}

	private static readonly List<Entry> entries = new List<Entry>();

	public static void Schedule(float seconds, Action action)
	{
		entries.Add(new Entry { due = Time.realtimeSinceStartup + seconds, action = action });
	}

	public static void Tick()
	{
		float now = Time.realtimeSinceStartup;
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].due > now)
				continue;
			var action = entries[i].action;
			entries.RemoveAt(i--);
			if (action != null)
				action();
		}
	}
}
