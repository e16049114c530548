// Stand-in for EasyTouch: the drag event and its gesture. The host raises the drag; the touch point is
// already in world units (the camera projection belongs to the renderer, which is not rebuilt).
using System;
using UnityEngine;

public class EasyTouch {
	public delegate void DragHandler(Gesture gesture);

	public static event DragHandler On_Drag;

	// Raised from EasyTouch's own update in Unity: a handler's exception is logged and the others still run
	public static void RaiseDrag(Gesture gesture) {
		if (On_Drag == null)
			return;
		foreach (DragHandler handler in On_Drag.GetInvocationList()) {
			try {
				handler(gesture);
			} catch (Exception exception) {
				Engine.LogException(exception);
			}
		}
	}
}

public class Gesture {
	public int fingerIndex;
	public GameObject pickObject;
	public Vector2 position;

	// The touch point at depth z
	public Vector3 GetTouchToWordlPoint(float z, bool worldZ) {
		return new Vector3(position.x, position.y, z);
	}
}
