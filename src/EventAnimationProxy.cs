/*
 * Forwards each OnAnimationEventFire call to OnAnimationEvent subscribers, doing nothing when
 * there are none.
 */
using System;
using UnityEngine;

public class EventAnimationProxy : MonoBehaviour {

	public event Action OnAnimationEvent;

	public void OnAnimationEventFire() {
		if (OnAnimationEvent != null) {
			OnAnimationEvent();
		}
	}
}
