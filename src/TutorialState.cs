/*
 * Stores one tutorial checkpoint: player local position, scene position, finger position, speed
 * and distance. TutorialPlayerScript fills it when a lesson trigger fires, and fills speed when a
 * crash happens. ActivateCurrentState runs after a crash: it restores the saved values through
 * ResetProperties, then replays the step chosen by mStateNumber. States 1 and 2 keep scrolling
 * paused and restart the finger hint, so the drag has to be made again. State 3 hands over to
 * onPlayerTweenFinishedCallback.
 */
using UnityEngine;

public class TutorialState : MonoBehaviour {
    public Vector3 playerPosition;
    public Vector3 mainObjPosition;
    public Vector3 fingerPosition;
    public float speed;
    public float distance;

    public TutorialPlayerScript mTutorialPlayerScript;

    public void ActivateCurrentState() {
        // procedures for state 1
        if(mTutorialPlayerScript.mStateNumber == 1) {
            ResetProperties();
            mTutorialPlayerScript.mTutorialSceneScript.mIsStarted = false;
            mTutorialPlayerScript.Finger.SetActive(true);
            mTutorialPlayerScript.bFirstTutorialTriggerHit = true;
            mTutorialPlayerScript.mFingerTween.SetActive(true);
            mTutorialPlayerScript.mFingerPositionTween.from = new Vector3(0f, 0f, 0f);
            // On replay the hint travels 3.5 units, farther than the 1.5 used when the trigger
            // first fired.
            mTutorialPlayerScript.mFingerPositionTween.to = new Vector3(-3.5f, 0f, 0f);
            mTutorialPlayerScript.mFingerAlphaTween.ResetToBeginning();
            mTutorialPlayerScript.mFingerPositionTween.ResetToBeginning();
            mTutorialPlayerScript.mFingerAlphaTween.PlayForward();
            mTutorialPlayerScript.mFingerPositionTween.PlayForward();
        }

        // procedures for state 2
        else if(mTutorialPlayerScript.mStateNumber == 2) {
            ResetProperties();
            mTutorialPlayerScript.mTutorialSceneScript.mIsStarted = false;
            mTutorialPlayerScript.bThirdTutorialTriggerHit = true;
            mTutorialPlayerScript.Finger.transform.localPosition = new Vector3(-1.6f, -3.6f, -1f);
            mTutorialPlayerScript.Finger.SetActive(true);
            mTutorialPlayerScript.mFingerTween.SetActive(true);
            mTutorialPlayerScript.mFingerPositionTween.from = new Vector3(0f, 0f, 0f);
            mTutorialPlayerScript.mFingerPositionTween.to = new Vector3(3.5f, 0f, 0f);
            mTutorialPlayerScript.mFingerAlphaTween.ResetToBeginning();
            mTutorialPlayerScript.mFingerPositionTween.ResetToBeginning();
            mTutorialPlayerScript.mFingerAlphaTween.PlayForward();
            mTutorialPlayerScript.mFingerPositionTween.PlayForward();
        }

        else if(mTutorialPlayerScript.mStateNumber == 3) {
            ResetProperties();
            // With bFifthTutorialTriggerHit set, the callback ends the tutorial, unless
            // bFourthTutorialTriggerHit is also set.
            mTutorialPlayerScript.bFifthTutorialTriggerHit = true;
            mTutorialPlayerScript.onPlayerTweenFinishedCallback();
        }
    }

    void ResetProperties() {
        // Only one death animation is hidden: the right one if it is active, otherwise the left
        // one.
        if (mTutorialPlayerScript.mRightDeathAnimation.activeInHierarchy)
            mTutorialPlayerScript.mRightDeathAnimation.SetActive(false);
        else if(mTutorialPlayerScript.mLeftDeathAnimation.activeInHierarchy)
            mTutorialPlayerScript.mLeftDeathAnimation.SetActive(false);

        if (mTutorialPlayerScript.mRubMultiplierLabel.activeInHierarchy)
            mTutorialPlayerScript.mRubMultiplierLabel.SetActive(false);

        // Speed is the crash-time value saved by GameEndCoroutine, and distance is the
        // trigger-time value, so any score earned after the checkpoint is dropped.
        mTutorialPlayerScript.mTutorialSceneScript.mSpeed = speed;
        mTutorialPlayerScript.mTutorialSceneScript.mDistance = distance;
        mTutorialPlayerScript.mTutorialSceneScript.mDistanceText.text = Mathf.CeilToInt(distance).ToString();
        mTutorialPlayerScript.transform.localPosition = playerPosition;
        mTutorialPlayerScript.mTutorialSceneScript.transform.position = mainObjPosition;
        // Re-enables the collider and renderer that GameEndCoroutine switched off.
        mTutorialPlayerScript.collider2D.enabled = true;
        mTutorialPlayerScript.transform.renderer.enabled = true;
        mTutorialPlayerScript.Finger.transform.localPosition = fingerPosition;
    }
}
