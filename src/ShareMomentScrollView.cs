/*
 * Forwards the end of a drag on this object to the callback given to Init, so Init must run before
 * any drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class ShareMomentScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

	private Action m_endDragCallback;

	public void Init(Action endDragCallback) {
		m_endDragCallback = endDragCallback;
	}

	public void OnEndDrag (PointerEventData data) {
		m_endDragCallback();
	}

	public void OnBeginDrag (PointerEventData data) {
	}
}
