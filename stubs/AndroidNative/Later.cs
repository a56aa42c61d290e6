// Stands in for the native plugins' asynchronous callbacks (Android Native, Fyber, AdMob, Facebook):
// a queued callback is delivered from HostLoop.LateFrame, never during the call that queued it.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class Later {
	static readonly List<Action> queue = new List<Action>();

	static Later() {
		HostLoop.LateFrame += Drain;
		HostLoop.Resetting += queue.Clear;
	}

	public static void Run(Action callback) { queue.Add(callback); }

	// callbacks queued while draining wait for the next frame
	static void Drain() {
		Action[] due = queue.ToArray();
		queue.Clear();
		foreach (Action callback in due) callback();
	}
}
