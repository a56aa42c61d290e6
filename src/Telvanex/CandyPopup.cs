/*
 * Tracks the open popup in CandyBase.instance.currentPopup, which the back button closes; Show
 * sets it and Close clears it.
 */
using UnityEngine;
using DG.Tweening;

namespace Telvanex {
public class CandyPopup : MonoBehaviour {
	public virtual void Show() {
		CandyBase.instance.currentPopup = this;
	}
	
	public virtual void Close() {
		CandyBase.instance.currentPopup = null;
	}
}
}
