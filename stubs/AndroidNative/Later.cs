// Stands in for the native plugins' asynchronous callbacks (Android Native, Fyber, AdMob, Facebook):
// a queued callback is delivered from HostLoop.LateFrame, never during the call that queued it, and not
// before the game time it was queued for.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class Later {
	static readonly List<KeyValuePair<float, Action>> queue = new List<KeyValuePair<float, Action>>();

	static Later() {
		HostLoop.LateFrame += Drain;
		HostLoop.Resetting += queue.Clear;
	}

	public static void Run(Action callback) { After(0, callback); }

	public static void After(float seconds, Action callback) { queue.Add(new KeyValuePair<float, Action>(Time.time + seconds, callback)); }

	// callbacks queued while draining wait for the next frame
	static void Drain() {
		List<KeyValuePair<float, Action>> due = queue.FindAll(c => c.Key <= Time.time);
		queue.RemoveAll(c => c.Key <= Time.time);
		foreach (KeyValuePair<float, Action> callback in due) callback.Value();
	}
}
