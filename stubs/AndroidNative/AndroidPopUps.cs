// Stands in for Android Native's native pop-ups (AndroidDialog with YES/NO, AndroidMessage with OK):
// each stays open until the host answers it (AndroidPopUpBase.Answer), then raises ActionComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult { YES, NO }

public abstract class AndroidPopUpBase {
	// host-facing: the pop-ups still open, oldest first
	public static readonly List<AndroidPopUpBase> Open = new List<AndroidPopUpBase>();

	public string title;
	public string message;
	public event Action<AndroidDialogResult> ActionComplete;

	static AndroidPopUpBase() { HostLoop.Resetting += Open.Clear; }

	protected AndroidPopUpBase(string title, string message) {
		this.title = title;
		this.message = message;
		Open.Add(this);
		Console.Out.WriteLine("[dialog] " + title + ": " + message.Replace("\n\n", " ").Replace('\n', ' '));
	}

	// host-facing: answers the most recently opened pop-up; false when none is open.
	// A message has one button, so either answer closes it and is passed on as given.
	public static bool Answer(AndroidDialogResult result) {
		if (Open.Count == 0) return false;
		AndroidPopUpBase popUp = Open[Open.Count - 1];
		Open.RemoveAt(Open.Count - 1);
		Console.Out.WriteLine("[dialog] answered " + result);
		popUp.ActionComplete?.Invoke(result);
		return true;
	}
}

public class AndroidDialog : AndroidPopUpBase {
	public string yes;
	public string no;

	AndroidDialog(string title, string message, string yes, string no) : base(title, message) {
		this.yes = yes;
		this.no = no;
	}

	public static AndroidDialog Create(string title, string message, string yes = "Yes", string no = "No") {
		return new AndroidDialog(title, message, yes, no);
	}
}

public class AndroidMessage : AndroidPopUpBase {
	public string ok;

	AndroidMessage(string title, string message, string ok) : base(title, message) { this.ok = ok; }

	public static AndroidMessage Create(string title, string message, string ok = "Ok") {
		return new AndroidMessage(title, message, ok);
	}
}
