/*
 * Holds the player side of the tutorial: a timed label introduction, trigger zones that pause
 * scrolling and teach left and right drags, crash recovery to a checkpoint, and the end screen. It
 * shares state with TutorialSceneScript. Clearing mIsStarted stops scrolling and scoring there,
 * and the lesson flags tell its drag handler which direction to expect. Lesson triggers save
 * positions and distance into mCurrentTutorialState and set mStateNumber. After a crash,
 * GameEndCoroutine waits two seconds and then asks that state to restore the checkpoint. The
 * finishing paths set TutorialPassed to 1 and show the game-ended screen with timeScale at 0.
 */
using System.Collections;
using UnityEngine;

public class TutorialPlayerScript : MonoBehaviour {
    public TutorialSceneScript mTutorialSceneScript = null;
    /// <summary>
    /// The first and third flags are set when their lesson starts. TutorialSceneScript.On_Drag
    /// clears each one once the expected drag is made, and until then drags in the wrong direction
    /// are ignored.
    /// </summary>
    public bool bFirstTutorialTriggerHit = false;
    public bool bSecondTutorialTriggerHit = false;
    public bool bThirdTutorialTriggerHit = false;
    public bool bFourthTutorialTriggerHit = false;
    public bool bFifthTutorialTriggerHit = false;
    public GameObject Finger;
    public GameEndedScript mGameEndedScript = null;
    public TweenPosition mPlayerTween = null;
    public TweenPosition mFingerPositionTween = null;
    public TweenAlpha mFingerAlphaTween = null;
    public GameObject mFingerTween = null;
    public GameObject mCountdownLabel = null;
    public GameObject mRubMultiplierLabel = null;
    public GameObject mFakeObjectForGameEnded = null;
    public GameObject mLeftDeathAnimation = null;
    public GameObject mRightDeathAnimation = null;
    public AudioSource mDeathSound = null;
    public AudioSource mRubSound = null;
    public GameObject mPauseButton = null;
    /// <summary>
    /// This is the checkpoint captured at lesson triggers. Its speed field is filled in at crash
    /// time, not at the trigger.
    /// </summary>
    public TutorialState mCurrentTutorialState = null;
    /// <summary>
    /// Selects the routine that TutorialState.ActivateCurrentState replays: 1 is the left-drag
    /// lesson, 2 the right-drag lesson, and 3 the step after the fifth trigger.
    /// </summary>
    public int mStateNumber;
    public GameObject KaLabel;
    public GameObject FaLabel;
    public GameObject WarningLabel;
    public GameObject Warning1Label;

    // TUTORIAL #########################################################

    public IEnumerator PrepareInformationLabels () {
        // Scrolling stays off for about five seconds while the labels appear one per second. It
        // then resumes, and the help tip stays up for 4 more seconds. Because WaitForSeconds uses
        // scaled time, a timeScale of 0 freezes this sequence.
        mTutorialSceneScript.mIsStarted = false;

        yield return new WaitForSeconds(1f);
        Warning1Label.SetActive(false);
        Finger.transform.renderer.enabled = true;

        yield return new WaitForSeconds(1f);
        KaLabel.SetActive(true);
        yield return new WaitForSeconds(1f);
        transform.renderer.enabled = true;
        yield return new WaitForSeconds(1f);
        FaLabel.SetActive(true);

        yield return new WaitForSeconds(1f);
        string warningLabelText = Localization.Get("helpTip");
        // For Persian or Arabic, the localized text goes through PersianRenderer.RenderStr before
        // it is shown. Every tip below repeats this check.
        if(Localization.language == "Persian" || Localization.language == "Arabic") {
            warningLabelText = PersianRenderer.RenderStr(warningLabelText);
        }
        WarningLabel.GetComponent<UILabel>().text = warningLabelText;
        Localization.decideFontProperties(WarningLabel.GetComponent<UILabel>());
        WarningLabel.SetActive(true);

        yield return new WaitForSeconds(1f);
        KaLabel.SetActive(false);
        FaLabel.SetActive(false);
        mTutorialSceneScript.mIsStarted = true;
  
        yield return new WaitForSeconds(4f);
        WarningLabel.SetActive(false);
    }

    /// <summary>
    /// Reached from the fourth trigger. Setting timeScale to 0 halts scaled-time coroutines and
    /// physics while the game-ended screen is up, and TutorialPassed is stored as 1 in PlayerPrefs.
    /// </summary>
    private void EndGame () {
        mTutorialSceneScript.mIsStarted = false;
        WarningLabel.SetActive(false);
        Time.timeScale = 0f;
        PlayerPrefs.SetInt("TutorialPassed", 1);
        mPauseButton.SetActive(false);
        mGameEndedScript.EnableGameEnded(0);
    }

    void OnCollisionEnter2D (Collision2D coll) {
        // Only collisions with Obstacle-tagged objects count. Setting mIsCrashed stops the scene
        // from applying the drag score multiplier.
        if (coll.gameObject.tag == "Obstacle") {
            mTutorialSceneScript.mIsCrashed = true;
            WarningLabel.SetActive(false);

            if (PlayerPrefs.GetInt("SoundEnabled") == 1)
                mDeathSound.Play();

            StartCoroutine(GameEndCoroutine());

            // The x of the first contact picks the animation. A contact at or to the right of the
            // player plays the left animation, and anything further left plays the right one.
            // Either way the animation is placed at the player and reparented under
            // mFakeObjectForGameEnded.
            if (coll.contacts[0].point.x >= gameObject.transform.position.x) {
                mLeftDeathAnimation.transform.position = gameObject.transform.position;
                mLeftDeathAnimation.transform.parent = mFakeObjectForGameEnded.transform;
                mLeftDeathAnimation.SetActive(true);
            }
            else {
                mRightDeathAnimation.transform.position = gameObject.transform.position;
                mRightDeathAnimation.transform.parent = mFakeObjectForGameEnded.transform;
                mRightDeathAnimation.SetActive(true);
            }
        }
    }

    private IEnumerator GameEndCoroutine () {
        // Disable Colliders-----------------
        gameObject.collider2D.enabled = false;
        // The player is hidden, with its collider off, until TutorialState.ResetProperties turns
        // both back on.
        gameObject.renderer.enabled = false;
        mTutorialSceneScript.finger.SetActive(false);
        // The crash-time speed is saved into the checkpoint, and scrolling slows to speed 1 during
        // the two-second wait. ResetProperties later restores the saved value.
        mCurrentTutorialState.speed = mTutorialSceneScript.mSpeed;
        mTutorialSceneScript.mSpeed = 1f;
        yield return new WaitForSeconds(2f);

        // mIsCrashed is cleared only after the checkpoint has been restored.
        mCurrentTutorialState.ActivateCurrentState();
        mTutorialSceneScript.mIsCrashed = false;
    }

    void OnTriggerEnter2D (Collider2D coll) {
        // Triggers are told apart by GameObject name. The first and third lessons pause scrolling,
        // show a tip, and play a finger hint tween until the drag is made.
        if (coll.gameObject.name == "FirstTutorialTrigger") {
            // TEMPORARY --> GET STATE ------------------------------
            mStateNumber = 1;
            // These values are captured at the moment the trigger fires, so a later crash returns
            // to this exact point.
            mCurrentTutorialState.playerPosition = transform.localPosition;
            mCurrentTutorialState.mainObjPosition = mTutorialSceneScript.transform.position;
            mCurrentTutorialState.fingerPosition = Finger.transform.localPosition;
            mCurrentTutorialState.distance = mTutorialSceneScript.mDistance;
            // ------------------------------------------------------ 

            mTutorialSceneScript.mIsStarted = false;
            // On_Drag accepts only drags that pick DragCollider, so enabling it is what makes the
            // lesson answerable.
            Finger.transform.Find("DragCollider").gameObject.SetActive(true);
            KaLabel.SetActive(false);
            FaLabel.SetActive(false);
            WarningLabel.SetActive(true);
            string warningLabelText = Localization.Get("leftTip");
            if (Localization.language == "Persian" || Localization.language == "Arabic") {
                warningLabelText = PersianRenderer.RenderStr(warningLabelText);
            }
            WarningLabel.GetComponent<UILabel>().text = warningLabelText;
            Localization.decideFontProperties(WarningLabel.GetComponent<UILabel>());
            WarningLabel.GetComponent<UILabel>().color = Color.white;
            bFirstTutorialTriggerHit = true;

            mFingerTween.SetActive(true);
            // The hint slides 1.5 units left from its start. The third trigger uses +1.5 to hint a
            // drag to the right.
            mFingerPositionTween.from = new Vector3(0f, 0f, 0f);
            mFingerPositionTween.to = new Vector3(-1.5f, 0f, 0f);
            mFingerAlphaTween.ResetToBeginning();
            mFingerPositionTween.ResetToBeginning();
            mFingerAlphaTween.PlayForward();
            mFingerPositionTween.PlayForward();
        }
        else if (coll.gameObject.name == "SecondTutorialTrigger") {
            bSecondTutorialTriggerHit = true;
            WarningLabel.SetActive(false);
            mPlayerTween.from = gameObject.transform.localPosition;
            // This trigger does not pause. The player simply tweens toward x 1.6, y -1.
            mPlayerTween.to = new Vector3(1.6f, -1f, gameObject.transform.position.z);
            mPlayerTween.PlayForward();
        }
        else if (coll.gameObject.name == "ThirdTutorialTrigger") {
            // TEMPORARY --> GET STATE ------------------------------
            mStateNumber = 2;
            mTutorialSceneScript.mIsStarted = false;
            bThirdTutorialTriggerHit = true;

            // The finger is placed before the checkpoint is captured, so a restore puts it back at
            // the same spot.
            Finger.transform.localPosition = new Vector3(-1.6f, -3.6f, -1f);
            mCurrentTutorialState.playerPosition = transform.localPosition;
            mCurrentTutorialState.mainObjPosition = mTutorialSceneScript.transform.position;
            mCurrentTutorialState.fingerPosition = Finger.transform.localPosition;
            mCurrentTutorialState.distance = mTutorialSceneScript.mDistance;
            // ------------------------------------------------------ 

            Finger.SetActive(true);
            string warningLabelText = Localization.Get("rightTip");
            if (Localization.language == "Persian" || Localization.language == "Arabic") {
                warningLabelText = PersianRenderer.RenderStr(warningLabelText);
            }
            WarningLabel.GetComponent<UILabel>().text = warningLabelText;
            Localization.decideFontProperties(WarningLabel.GetComponent<UILabel>());
            WarningLabel.GetComponent<UILabel>().color = Color.white;
            WarningLabel.SetActive(true);
            mFingerTween.SetActive(true);
            mFingerPositionTween.from = new Vector3(0f, 0f, 0f);
            mFingerPositionTween.to = new Vector3(1.5f, 0f, 0f);
            mFingerAlphaTween.ResetToBeginning();
            mFingerPositionTween.ResetToBeginning();
            mFingerAlphaTween.PlayForward();
            mFingerPositionTween.PlayForward();
        }
        else if (coll.gameObject.name == "FourthTutorialTrigger") {
            Finger.SetActive(false);
            
            bFourthTutorialTriggerHit = true;
            EndGame();
        }
        else if (coll.gameObject.name == "FifthTutorialTrigger") {
            // TEMPORARY --> GET STATE ------------------------------
            mStateNumber = 3;
            bFifthTutorialTriggerHit = true;
            mRubMultiplierLabel.SetActive(false);

            // Registers onPlayerTweenFinishedCallback as a finish handler. With
            // bFifthTutorialTriggerHit set, that callback saves the checkpoint and ends the
            // tutorial, unless bFourthTutorialTriggerHit is also set.
            mPlayerTween.ResetToBeginning();
            mPlayerTween.enabled = true;
            mPlayerTween.duration = 0.7f;
            mPlayerTween.from = new Vector3(1.2f, -1f, 0f);
            mPlayerTween.to = new Vector3(0f, -1f, 0f);
            mPlayerTween.AddOnFinished(onPlayerTweenFinishedCallback);
        }
        else if (coll.gameObject.name == "SixthTutorialTrigger") {
            // Follows the same end sequence as the other finishing paths, and additionally
            // silences the rub sound.
            Time.timeScale = 0f;
            PlayerPrefs.SetInt("TutorialPassed", 1);
            mPauseButton.SetActive(false);
            mRubSound.enabled = false;
            mGameEndedScript.EnableGameEnded(0);
        }
    }

    private IEnumerator waitForSecondTrigger () {
        // WaitForSeconds would never finish while timeScale is 0, so this polls
        // Time.realtimeSinceStartup every frame for 1 real second.
        Time.timeScale = 0f;
        var start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + 1f) {
            yield return null;
        }
        Time.timeScale = 1f;
    }

    private IEnumerator waitForRubTutorial () {
        // This is the same real-time pause, but for 2 seconds, with the rub sound disabled
        // throughout.
        mRubSound.enabled = false;
        Time.timeScale = 0f;
        var start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + 2f) {
            yield return null;
        }
        Time.timeScale = 1f;
        mRubSound.enabled = true;
    }

    public void onPlayerTweenFinishedCallback () {
        // The fourth flag takes priority. It is cleared, the rub multiplier label is shown, and
        // play pauses for 2 s. Otherwise, with the fifth flag set, the checkpoint is captured and
        // the tutorial ends. TutorialState also calls this when replaying checkpoint 3.
        if (bFourthTutorialTriggerHit) {
            bFourthTutorialTriggerHit = false;
            mRubMultiplierLabel.SetActive(true);
            StartCoroutine(waitForRubTutorial());
        }
        else if (bFifthTutorialTriggerHit) {
            // TEMPORARY --> GET STATE ------------------------------
            mCurrentTutorialState.playerPosition = transform.localPosition;
            mCurrentTutorialState.mainObjPosition = mTutorialSceneScript.transform.position;
            mCurrentTutorialState.fingerPosition = Finger.transform.localPosition;
            mCurrentTutorialState.distance = mTutorialSceneScript.mDistance;
            // ------------------------------------------------------ 

            bFourthTutorialTriggerHit = false;
            mTutorialSceneScript.mIsStarted = false;
            WarningLabel.SetActive(false);
            Time.timeScale = 0f;
            PlayerPrefs.SetInt("TutorialPassed", 1);
            mPauseButton.SetActive(false);
            mRubSound.enabled = false;
            mGameEndedScript.EnableGameEnded(0);
        }
    }

    private IEnumerator rubCountdown () {
        // After a 1.5 s delay, it counts 3, 2, 1 one second apart. It then shows the start tip for
        // 0.5 s and resumes scrolling.
        yield return new WaitForSeconds(1.5f);

        mCountdownLabel.SetActive(true);

        for (int i = 3; i > 0; --i) {
            mCountdownLabel.GetComponent<UILabel>().text = i.ToString();
            yield return new WaitForSeconds(1f);
        }
        Finger.SetActive(true);
        Finger.transform.localPosition = new Vector3(0f, -3.590966f, -1f);
        string warningLabelText = Localization.Get("startTip");
        if (Localization.language == "Persian" || Localization.language == "Arabic") {
            warningLabelText = PersianRenderer.RenderStr(warningLabelText);
        }
        WarningLabel.GetComponent<UILabel>().text = warningLabelText;
        Localization.decideFontProperties(WarningLabel.GetComponent<UILabel>());
        mCountdownLabel.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        mTutorialSceneScript.mIsStarted = true;
        WarningLabel.SetActive(false);
    }

    private IEnumerator dragTipCoroutine () {
        // Scrolling pauses for 2 s while the drag tip is shown. The player then tweens to x 1.2, y
        // -1, and onPlayerTweenFinishedCallback runs when the tween finishes.
        string warningLabelText = Localization.Get("dragTip");
        if (Localization.language == "Persian" || Localization.language == "Arabic") {
            warningLabelText = PersianRenderer.RenderStr(warningLabelText);
        }
        WarningLabel.GetComponent<UILabel>().text =warningLabelText;
        Localization.decideFontProperties(WarningLabel.GetComponent<UILabel>());
        WarningLabel.GetComponent<UILabel>().color = Color.white;
        WarningLabel.SetActive(true);

        mTutorialSceneScript.mIsStarted = false;
        yield return new WaitForSeconds(2f);
        mTutorialSceneScript.mIsStarted = true;

        mPlayerTween.from = gameObject.transform.localPosition;
        mPlayerTween.to = new Vector3(1.2f, -1f, gameObject.transform.localPosition.z);
        mPlayerTween.ResetToBeginning();
        mPlayerTween.PlayForward();
        mPlayerTween.AddOnFinished(onPlayerTweenFinishedCallback);
    }
}
