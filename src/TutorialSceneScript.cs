/*
 * Scrolls the tutorial scene upward, keeps the distance score, and turns touch drags into player
 * movement. Start gets the player's TutorialPlayerScript, starts its label sequence, and starts a
 * speed ramp. While mIsStarted is set, Update moves this object up by mSpeed per second; the
 * player script and TutorialState toggle that flag to pause and resume. On_Drag is subscribed to
 * EasyTouch while the object is enabled, and it checks the player script's lesson flags before
 * moving the player and the finger.
 */
using UnityEngine;
using System.Collections;

public class TutorialSceneScript : MonoBehaviour {
    public GameObject Player;
    TutorialPlayerScript mPlayerScript;
    public UILabel mDistanceText = null;

    float initialTransformY;

    /// <summary>
    /// Speed is in units per second along y.
    /// </summary>
    public float mSpeed = 4f;
    private float mMaxSpeed = 15f;

    public GameObject finger;

    public AudioSource mRubSound = null;
    public bool mIsStarted = false;
    bool mBFall = false;
    int mFallCounter = 0;
    public float mDistance;
    public int mDragCounter = 0;

    private float mExtraScoreMultiplier = 2f;
    public bool mIsCrashed = false;

	void Start () {
        mPlayerScript = Player.GetComponent<TutorialPlayerScript>();
        StartCoroutine(mPlayerScript.PrepareInformationLabels());
        StartCoroutine(increaseSpeed());
        initialTransformY = transform.position.y;
    }

    private IEnumerator startMovement () {
        yield return new WaitForSeconds(1f);
        mIsStarted = true;
    }

    private IEnumerator increaseSpeed () {
        while (true) {
            yield return new WaitForSeconds(2f);
            if (mIsStarted) {
                // Every 2 s of running, speed is multiplied by 1.003, so 4 becomes 4.012 and then
                // about 4.024. It takes about 441 steps to pass 15. The check happens before the
                // multiply, so the final value can land slightly above 15. Once the limit is
                // reached the loop exits for good, and later speed resets do not restart it.
                if (mSpeed < mMaxSpeed)
                    mSpeed *= 1.003f;
                else
                    break;
            }
        }
    }

	void Update () {
        if (mIsStarted) {
                transform.position += new Vector3(0f, mSpeed * Time.deltaTime, 0f);
            // Scoring doubles, and the rub sound plays, only while mDragCounter is positive and no
            // crash is in progress.
            if (mDragCounter > 0 && !mIsCrashed) {
                // At speed 4 and 60 fps this adds about 0.133 per frame with the multiplier, or
                // 0.067 without it.
                mDistance += mSpeed * Time.deltaTime * mExtraScoreMultiplier;
                mDistanceText.color = new Color32(58, 118, 0, 255);
                mDistanceText.fontSize = 100;
                if (mRubSound.enabled)
                    if (!mRubSound.isPlaying)
                        if(PlayerPrefs.GetInt("SoundEnabled") == 1)
                            mRubSound.Play();
            }
            else {
                mDistance += mSpeed * Time.deltaTime;
                mDistanceText.color = new Color32(255, 255, 255, 255);
                mDistanceText.fontSize = 44;
                if (mRubSound.enabled)
                    if (mRubSound.isPlaying && PlayerPrefs.GetInt("SoundEnabled") == 1)
                        mRubSound.Stop();
            }

            // The display rounds up, so a distance of 0.1 shows as 1.
            mDistanceText.text = Mathf.CeilToInt(mDistance).ToString();

            if (transform.position.y - initialTransformY >= 15f) {
                initialTransformY = transform.position.y;
            }
        }
    }

    private void OnEnable () {
        // Subscribing in OnEnable and unsubscribing in OnDisable and OnDestroy stops EasyTouch
        // from calling a disabled or destroyed object.
        EasyTouch.On_Drag += On_Drag;
    }

    private void OnDisable () {
        UnsubscribeEvent();
    }

    private void OnDestroy () {
        UnsubscribeEvent();
        GameProperties.UsedParts.Clear();
    }

    void UnsubscribeEvent () {
        EasyTouch.On_Drag -= On_Drag;
    }

    void On_Drag (Gesture gesture) {
        // Converts the touch to a world point at depth 10.
        Vector3 touch = gesture.GetTouchToWordlPoint(10f, false);

        // A drag counts only when the finger object is active, it is the first touch, DragCollider
        // is the picked object, and the game is not paused.
        if (finger.activeInHierarchy && gesture.fingerIndex == 0 && gesture.pickObject.name == "DragCollider" && Time.timeScale != 0f) {
            // In the left lesson, only a touch to the left of the player completes it and restarts
            // scrolling. Any other drag returns without moving anything.
            if (mPlayerScript.bFirstTutorialTriggerHit) {
                if (touch.x < Player.transform.position.x) {
                    string warningLabelText = Localization.Get("gjTip");
                    if (Localization.language == "Persian" || Localization.language == "Arabic") {
                        warningLabelText = PersianRenderer.RenderStr(warningLabelText);
                    }
                    mPlayerScript.WarningLabel.GetComponent<UILabel>().text = warningLabelText;
                    Localization.decideFontProperties(mPlayerScript.WarningLabel.GetComponent<UILabel>());
                    mPlayerScript.WarningLabel.GetComponent<UILabel>().color = Color.green;
                    mIsStarted = true;
                    mPlayerScript.bFirstTutorialTriggerHit = false;
                    mPlayerScript.mFingerAlphaTween.enabled = false;
                    mPlayerScript.mFingerPositionTween.enabled = false;
                    mPlayerScript.mFingerTween.SetActive(false);
                }
                else
                    return;
            }
            // In the right lesson, the touch must be to the right of the finger object.
            if (mPlayerScript.bThirdTutorialTriggerHit) {
                if (touch.x > finger.transform.position.x) {
                    string warningLabelText = Localization.Get("gjTip");
                    if (Localization.language == "Persian" || Localization.language == "Arabic") {
                        warningLabelText = PersianRenderer.RenderStr(warningLabelText);
                    }
                    mPlayerScript.WarningLabel.GetComponent<UILabel>().text = warningLabelText;
                    Localization.decideFontProperties(mPlayerScript.WarningLabel.GetComponent<UILabel>());
                    mPlayerScript.WarningLabel.GetComponent<UILabel>().color = Color.green;
                    mPlayerScript.WarningLabel.SetActive(true);
                    mIsStarted = true;
                    mPlayerScript.bThirdTutorialTriggerHit = false;
                    mPlayerScript.mFingerAlphaTween.enabled = false;
                    mPlayerScript.mFingerPositionTween.enabled = false;
                    mPlayerScript.mFingerTween.SetActive(false);
                }
                else
                    return;
            }

            // Clamps x to the range -4 to 4.
            if (touch.x < -4f) {
                touch.x = -4f;
            }
            else if (touch.x > 4f) {
                touch.x = 4f;
            }

            // The player's x mirrors the touch, so a touch at x 3 puts the player at -3. The
            // finger follows the touch directly.
            Player.transform.position = new Vector3(-1f * touch.x, Player.transform.position.y, Player.transform.position.z);
            finger.transform.position = new Vector3(touch.x, touch.y, finger.transform.position.z);
        }
    }
}
