using UnityEngine;
using System;

public enum TouchType {
	Began,
	Moved,
	Ended
}

/// <summary>
/// Raises touchEvent for the primary touch, which the engine also reports as mouse button 0, at its
/// world position.
/// </summary>
public class TouchController : Singleton<TouchController> {
    public Action<int, TouchType, Vector3> touchEvent;

    void Update() {
        if (touchEvent == null) {
            return;
        }
        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(0)) {
            touchEvent(0, TouchType.Began, position);
        } else if (Input.GetMouseButton(0)) {
            touchEvent(0, TouchType.Moved, position);
        } else if (Input.GetMouseButtonUp(0)) {
            touchEvent(0, TouchType.Ended, position);
        }
    }
}
