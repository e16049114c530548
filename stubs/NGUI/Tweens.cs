// Stand-in for NGUI's tweeners: a tweener plays while enabled, on unscaled time, from `from` to `to` over
// `duration`; at the end it disables itself and calls each onFinished callback once.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	double mElapsedTime;
	List<Action> mOnFinished = new List<Action>();

	public void ResetToBeginning() {
		mElapsedTime = 0;
		Sample(0f);
	}

	public void Play() {
		enabled = true;
	}

	public void PlayForward() {
		enabled = true;
	}

	public void AddOnFinished(Action callback) {
		if (!mOnFinished.Contains(callback))
			mOnFinished.Add(callback);
	}

	void Update() {
		mElapsedTime += Time.unscaledDeltaTime;
		float factor = Mathf.Clamp01((float)(mElapsedTime / duration));
		Sample(factor);
		if (factor >= 1f) {
			enabled = false;
			foreach (Action callback in mOnFinished.ToArray()) {
				callback();
			}
		}
	}

	protected abstract void Sample(float factor);
}

// Moves the transform's localPosition
public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) {
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

// Fades the alpha of the object's renderer colour
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor) {
		Color color = renderer.material.color;
		color.a = Mathf.Lerp(from, to, factor);
		renderer.material.color = color;
	}
}
