/*
 * Shakes its object for mShakeDuration seconds after each enable: every frame it offsets the local
 * position by a random amount up to mShakeAmount on x and y, then restores the rest position and
 * disables itself.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	public float mShakeDuration = 0.5f;
	public float mShakeAmount = 0.2f;

	Vector3 mRestPosition;
	float mElapsedTime;

	void OnEnable(){
		mRestPosition = transform.localPosition;
		mElapsedTime = 0f;
	}

	void Update(){
		if (mElapsedTime < mShakeDuration) {
			transform.localPosition = mRestPosition + new Vector3(Random.Range(-mShakeAmount, mShakeAmount), Random.Range(-mShakeAmount, mShakeAmount), 0f);
			mElapsedTime += Time.deltaTime;
		} else {
			transform.localPosition = mRestPosition;
			enabled = false;
		}
	}
}
