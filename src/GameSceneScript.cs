/*
 * Runs one play session of a vertically scrolling game. Start applies per-level speed and score
 * tuning, picks the music and starts two coroutines: one releases movement after a second, the
 * other slowly raises speed. Update then moves this object upward each frame and adds speed times
 * a multiplier to the distance score, with a flat bonus while mDragCounter is positive. A drag
 * handler registered with EasyTouch moves Player sideways within ±4. Public coroutines such as
 * speedUp, reverseControls and sizeUp change shared fields for a set time, and most undo their
 * change by the inverse operation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GameSceneScript : MonoBehaviour {
	public GameObject Player;
	/// <summary>
	/// Stays false until startMovement sets it one second after Start; Update does nothing before
	/// then.
	/// </summary>
	bool mIsStarted = false;
	public UILabel mDistanceText;
	public float mSpeed = 7f;
	float mMaxSpeed = 15f;
	/// <summary>
	/// Applied once every 2 seconds by increaseSpeed, e.g. level 1 goes 5 → 5.015 → 5.030 until it
	/// reaches mMaxSpeed.
	/// </summary>
	float mSpeedMultiplier = 1.003f;
	bool mBFall;
	float mFallElapsedTime;
	/// <summary>
	/// Length of the fall animation in seconds; mFallElapsedTime counts up to it.
	/// </summary>
	float mFallSwitchTime=3.1f;
	bool mIsFallFirstStep=true;
	Vector3 mTempPosition;
	public bool mBRestarting = false;
	public float mDistance = 0f;
	/// <summary>
	/// Read by Update: a value above zero grants the rub bonus and keeps the rub sound playing.
	/// </summary>
	public int mDragCounter=0;
	float mExtraScoreMultiplier=2;
	int mExtraRubScore=20;
	bool mIsExtraRubScoreGiven = false;
	float initialTransformY;
	public GameObject yellowParticle;
	public GameObject blueParticle;
	public GameObject greenParticle;
	public GameObject finger;
	bool mDisableMovement = false;

	public AudioSource mRubSound;
	public AudioSource mFallHitSound;
	public AudioSource mFallStartSound;
	public AudioSource mSlowDownSound;
	public AudioSource mSpeedUpSound;
	public AudioSource mBackwardsSound;
	public AudioSource mVibrateSound;
	public AudioSource mQuakeSound;

	public AudioSource mEMMusic;
	public AudioSource mHIMusic;
	public AudioSource mPMusic;
	public AudioSource mCMusic;
	public AudioSource mMusic;

	public CameraShake mCameraShakeScript;

	public Dictionary<int, int> mClassicLevelUnlockScoreDictionary = new Dictionary<int, int>();
	public Dictionary<int, int> mArcadeLevelUnlockScoreDictionary = new Dictionary<int, int>();

	public bool mIsCrashed = false;
	public bool mIsPaused = false;
	public Camera mMainCamera;

	public GameObject mDragCollider;

	float mFingerYOffset=0;
	//PERK TESTS
	public bool mIsImmortal = false;
	/// <summary>
	/// Multiplies the dragged x before it is applied to Player: with -1 a finger at x=3 puts Player
	/// at -3; reverseControls sets it to 1 so Player follows the finger.
	/// </summary>
	float mControlDirection = -1f;

	public GameObject mFirePrefab;
	public GameObject m2ndPlayer;
	public PlayerScript mPlayerScript;
	public PlayerScript m2ndPlayerScript;
	public TweenAlpha mPlayerTween;
	public Sprite mPlayerSprite;
	public Sprite mReverseControlSprite;
	public Sprite mReverseMovementSprite;

	public GameObject mExtraScoreLabel;

	string mActiveAnimationBlock = "AnimationBlock1"; 

	void Start () {

		// Only the table for the current mode is filled; levels 1–4 use the classic table, all
		// others the arcade table.
		if (GameProperties.Level <= 4) {
			PopulateClassicLevelUnlockScoreDictionary();
		}
		else {
			PopulateArcadeLevelUnlockScoreDictionary();
		}

		// Levels outside 1–8 keep the field initialisers (speed 7, max 15, multiplier 2, bonus
		// 20).
		if (GameProperties.Level == 1) {
			mSpeed = 5f;
			mMaxSpeed = 10f;
			mSpeedMultiplier = 1.003f;
			mExtraScoreMultiplier = 1f;
			mExtraRubScore = 20;
		}
		else if (GameProperties.Level == 2) {
			mSpeed = 9f;
			mMaxSpeed = 14f;
			mSpeedMultiplier = 1.003f;
			mExtraScoreMultiplier = 1.3f;
			mExtraRubScore = 30;
		}
		else if (GameProperties.Level == 3) {
			mSpeed = 13f;
			mMaxSpeed = 19f;
			mSpeedMultiplier = 1.0001f;
			mExtraScoreMultiplier = 1.6f;
			mExtraRubScore = 40;
		}
		else if (GameProperties.Level == 4) {
			mSpeed = 20f;
			mMaxSpeed = 25f;
			mSpeedMultiplier = 1.003f;
			mExtraScoreMultiplier = 2f;
			mExtraRubScore = 50;
		}
		else if (GameProperties.Level == 5) {
			mSpeed = 5f;
			mMaxSpeed = 10f;
			mSpeedMultiplier = 1.003f;
			mExtraScoreMultiplier = 1f;
			mExtraRubScore = 20;
		}
		else if (GameProperties.Level == 6) {
			mSpeed = 13f;
			mMaxSpeed = 19f;			
			mSpeedMultiplier = 1.0001f;
			mExtraScoreMultiplier = 1.6f;
			mExtraRubScore = 40;
			setPerspective();
		}
		else if (GameProperties.Level == 7) {
			mSpeed = 9f;
			mMaxSpeed = 14f;
			mSpeedMultiplier = 1.003f;
			mExtraScoreMultiplier = 1.3f;
			mExtraRubScore = 30;
		}
		else if (GameProperties.Level == 8) {
			mSpeed = 13f;
			mMaxSpeed = 19f;			
			mSpeedMultiplier = 1.0001f;
			mExtraScoreMultiplier = 1.6f;
			mExtraRubScore = 40;
		}


		// For a level that matches no branch, mMusic keeps whatever was assigned to it beforehand.
		decideMusicAccordingToLevel ();

		StartCoroutine (startMovement ());
		StartCoroutine (increaseSpeed ());

		initialTransformY = this.transform.position.y;
	}
	
	void decideMusicAccordingToLevel(){
		if (GameProperties.Level == 1 || GameProperties.Level == 2 || GameProperties.Level == 7 || Application.loadedLevelName == "MainMenu") {
			mMusic = mEMMusic;
		} else if (GameProperties.Level == 3 || GameProperties.Level == 4 || GameProperties.Level == 8) {
			mMusic = mHIMusic;
		} else if (GameProperties.Level == 6) {
			mMusic = mPMusic;
		} else if (GameProperties.Level == 5) {
			mMusic = mCMusic;
		}		
	}

	void setPerspective(){
		// Tilts the camera 30 degrees about x and lowers it 5 units; the finger marker is shifted
		// down to match the tilted view.
		mMainCamera.transform.Rotate (-30, 0, 0);
		mMainCamera.transform.position = new Vector3(mMainCamera.transform.position.x,
		                                             mMainCamera.transform.position.y-5f,
		                                             mMainCamera.transform.position.z);
		mFingerYOffset = -0.5f;
	}

	IEnumerator startMovement(){
		yield return new WaitForSeconds (1f);
		mIsStarted=true;
	}

	/// <summary>
	/// The waits add up, so the particles appear 6, 14 and 24 seconds after the coroutine starts.
	/// </summary>
	IEnumerator enableParticles(){
		yield return new WaitForSeconds (6);
		yellowParticle.SetActive (true);
		yield return new WaitForSeconds (8);
		blueParticle.SetActive (true);
		yield return new WaitForSeconds (10);
		greenParticle.SetActive (true);
	}

	/// <summary>
	/// The cap is checked before multiplying, so the last step can overshoot it, e.g. level 2 goes
	/// 13.99 → 14.03. A negative speed during reverse movement is also below the cap, so it is
	/// multiplied too.
	/// </summary>
	IEnumerator increaseSpeed(){
		while (true) {
			yield return new WaitForSeconds (2f);
			if (mSpeed<mMaxSpeed){ 	
				mSpeed = mSpeed * mSpeedMultiplier;
			}else{
				continue;
			}
		}
	}

	// Update is called once per frame
	void Update () {

		if (Input.GetKey(KeyCode.Space))
			Debug.Log("SPACE");

		// No movement or scoring happens before the start delay or while paused.
		if (mIsStarted && !mIsPaused) {
			if (mBFall) {
				// Moves from the position captured on the first frame toward 15 units up and 150
				// forward in z. At 1.55 s of 3.1 the fraction is 0.5, so the offset is y+7.5,
				// z+75. No distance is scored during the fall.
				if (mFallElapsedTime < mFallSwitchTime) {
					if(mIsFallFirstStep){
						mTempPosition = this.transform.position;
						mIsFallFirstStep=false;
						if(PlayerPrefs.GetInt("SoundEnabled") == 1){
							mFallStartSound.Play();
						}
					}
					this.transform.position = Vector3.Lerp(mTempPosition,new Vector3( mTempPosition.x,mTempPosition.y+15f,mTempPosition.z+150f),mFallElapsedTime/mFallSwitchTime);
					mFallElapsedTime+=Time.deltaTime;
				} else {
					mBFall=false;
					mFallElapsedTime=0;
					mIsFallFirstStep=true;
					if(PlayerPrefs.GetInt("SoundEnabled") == 1){
						mFallHitSound.Play();
					}
					mCameraShakeScript.enabled=true;
				}
			}else{
				// A negative mSpeed, set during reverse movement, moves the object down.
				this.transform.position += new Vector3(0,mSpeed*Time.deltaTime,0);
				// The bonus is given at most once per reset window. Level 2 example with speed 9,
				// a 0.02 s frame and multiplier 1.3: 0.234 plus the flat 30.
				if(!mIsExtraRubScoreGiven && mDragCounter > 0 && !mIsCrashed){
					// Abs keeps the score rising while speed is negative.
					mDistance += Mathf.Abs(mSpeed) * Time.deltaTime * mExtraScoreMultiplier + mExtraRubScore;
					mExtraScoreLabel.GetComponent<UILabel>().text = "+"+mExtraRubScore.ToString();
					mExtraScoreLabel.SetActive(true);
					if(mRubSound.enabled && !mRubSound.isPlaying){
						if(PlayerPrefs.GetInt("SoundEnabled") == 1){
							mRubSound.Play();
						}
					}
					mIsExtraRubScoreGiven = true;
					StartCoroutine(extraRubScoreResetTimer());
				}else{
					mDistance += Mathf.Abs(mSpeed) * Time.deltaTime * mExtraScoreMultiplier;
					// The rub sound stops only once dragging has ended, not on frames that merely
					// miss the bonus.
					if(mDragCounter == 0 && mRubSound.enabled && mRubSound.isPlaying){
						if(PlayerPrefs.GetInt("SoundEnabled") == 1){
							mRubSound.Stop();
						}
					}
				}
				// Rounded up for display, so a distance of 12.1 shows as 13.
				mDistanceText.text = Mathf.CeilToInt(mDistance).ToString();

				// Moves the baseline up each time the object has climbed 47 units past it.
				if(this.transform.position.y - initialTransformY >= 47f){
					initialTransformY = this.transform.position.y;
				}
			}
		}
	}

	/// <summary>
	/// Hides the "+N" label after 0.3 s and allows the next bonus after 0.6 s in total.
	/// </summary>
	IEnumerator extraRubScoreResetTimer(){
		yield return new WaitForSeconds(.3f);
		mExtraScoreLabel.SetActive(false);
		yield return new WaitForSeconds(.3f);
		mIsExtraRubScoreGiven = false;
	}

	/// <summary>
	/// Sets pitch, not volume, back to 1 after one second.
	/// </summary>
	IEnumerator increaseMusicVolume(){
		yield return new WaitForSeconds (1f);
		mMusic.pitch=1f;
	}

	/// <summary>
	/// Only raises the flag; Update runs the animation, and calling it again mid-fall changes
	/// nothing.
	/// </summary>
	public void fall ()
	{
		mBFall = true;
	}
	//Perks

	public IEnumerator speedUp(){
		// Undone by halving rather than by restoring a saved value, so growth from increaseSpeed
		// is kept: 10 → 20 → 20.06 → 10.03.
		mSpeed = mSpeed*2f;
		
		Debug.Log("Speed UP!!");
		
		yield return new WaitForSeconds(4f);

		mSpeed = mSpeed/2f;

		Debug.Log("Speed DOWN!!");
		
	}
	public IEnumerator speedDown(){
		// Mirror of speedUp: halved for 4 seconds, then doubled.
		mSpeed = mSpeed/2f;
		
		Debug.Log("Speed DOWN!!");
		
		yield return new WaitForSeconds(4f);
		
		mSpeed = mSpeed*2f;
		
		Debug.Log("Speed UP!!");

	}

	public IEnumerator stopForPitStop(){
		// Restores the exact saved speed, discarding any change made during the stop. At zero,
		// increaseSpeed's multiply keeps the speed at zero, and mDisableMovement blocks On_Drag.
		float tempSpeed = mSpeed;
		mSpeed = 0f;
		mDisableMovement = true;
		
		Debug.Log("PIT STOP!!");
		
		yield return new WaitForSeconds(4f);
		
		mDisableMovement = false;
		mSpeed = tempSpeed;

		Debug.Log("PIT STOP ENDED!!");

	}

	public IEnumerator activateReverseMovement(){
		
		// Doubles the score multiplier, tints the score and mutes the music for the whole
		// sequence. The sequence brakes over 0.6 s, runs reversed for 8 s, brakes again, goes
		// forward again, and resets the visuals 2 s later.
		mExtraScoreMultiplier = mExtraScoreMultiplier*2f;
		mDistanceText.color = new Color32(255,218,0,255);
		mMusic.volume = 0f;		
		
		//Slow Down
		float tempSpeed = mSpeed;
		if(PlayerPrefs.GetInt("SoundEnabled") == 1){
			mSlowDownSound.Play();
		}
		float elapsedTime = 0;
		while (elapsedTime < 0.6f) {
			// Linear ramp toward zero; at 0.3 s the speed is half of tempSpeed.
			mSpeed = Mathf.Lerp(tempSpeed,0f,elapsedTime/0.6f);
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		// Restoring before negating keeps the magnitude, so 12 becomes -12 rather than the
		// near-zero speed left by the ramp.
		mSpeed = tempSpeed;
		
		StartCoroutine(activateImmortal(2f));
		
		//Move Backwards
		mSpeed = mSpeed*-1f;
		Player.GetComponent<SpriteRenderer>().sprite = mReverseMovementSprite;
		mPlayerScript.mRightDeathAnimation.renderer.material.color = new Color32(255, 222, 23, 255);
		mPlayerScript.mLeftDeathAnimation.renderer.material.color = new Color32(255, 222, 23, 255);
		
		if(PlayerPrefs.GetInt("SoundEnabled") == 1){
			mBackwardsSound.Play();
		}
		
		yield return new WaitForSeconds(8f);		
		
		//Slow Down
		tempSpeed = mSpeed;
		if(PlayerPrefs.GetInt("SoundEnabled") == 1){
			mSpeedUpSound.Play();
		}
		elapsedTime = 0;
		while (elapsedTime < 0.6f) {
			mSpeed = Mathf.Lerp(tempSpeed,0f,elapsedTime/0.6f);
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		// tempSpeed holds the negative speed here, so the negation below makes forward motion
		// positive again.
		mSpeed = tempSpeed;
		mMusic.volume = 1f;
		
		StartCoroutine(activateImmortal(2f));
		
		mSpeed = mSpeed*-1f;		
		
		yield return new WaitForSeconds(2f);
		
		//Reset
		Player.GetComponent<SpriteRenderer>().sprite = mPlayerSprite;
		mPlayerScript.mRightDeathAnimation.renderer.material.color = new Color32(255, 255, 255, 255);
		mPlayerScript.mLeftDeathAnimation.renderer.material.color = new Color32(255, 255, 255, 255);
		mExtraScoreMultiplier = mExtraScoreMultiplier/2f;
		mDistanceText.color = new Color32(255,255,255,255);
		
	}

	public IEnumerator reverseControls(){

		// Two seconds of immortality cover each switch of control direction.
		mExtraScoreMultiplier = mExtraScoreMultiplier*2f;

		mDistanceText.color = new Color32(255,218,0,255);

		StartCoroutine(activateImmortal(2f));

		mControlDirection  =  1f;
		Player.GetComponent<SpriteRenderer>().sprite = mReverseControlSprite;
		mPlayerScript.mRightDeathAnimation.renderer.material.color = new Color32(255, 222, 23, 255);
		mPlayerScript.mLeftDeathAnimation.renderer.material.color = new Color32(255, 222, 23, 255);
		
		yield return new WaitForSeconds(8f);

		StartCoroutine(activateImmortal(2f));
		mControlDirection  =  -1f;

		yield return new WaitForSeconds(2f);
		
		Player.GetComponent<SpriteRenderer>().sprite = mPlayerSprite;
		mPlayerScript.mRightDeathAnimation.renderer.material.color = new Color32(255, 255, 255, 255);
		mPlayerScript.mLeftDeathAnimation.renderer.material.color = new Color32(255, 255, 255, 255);
		mExtraScoreMultiplier = mExtraScoreMultiplier/2f;
		mDistanceText.color = new Color32(255,255,255,255);
	}

	public IEnumerator activateImmortal(float duration = 4f){
		

		mIsImmortal = true;
		// As a trigger, Player's collider no longer collides physically for the duration.
		Player.collider2D.isTrigger = true;

		mPlayerTween.ResetToBeginning();
		mPlayerTween.enabled = true;
		mPlayerTween.Play();

		// Each call clears the flag when its own wait ends, so with overlapping calls the first to
		// finish ends immortality.
		yield return new WaitForSeconds (duration);

		mPlayerTween.ResetToBeginning();
		mPlayerTween.enabled = false;

		// Resets the colour to opaque white in case the tween left the sprite partly faded.
		Player.transform.renderer.material.color = new Color32(255, 255, 255, 255);
		Player.collider2D.isTrigger = false;

		mIsImmortal = false;

	}
	
	public IEnumerator activateDoubleScore(){
		
		// Doubling and halving compose with the other perks that double the multiplier, so
		// overlaps multiply.
		mExtraScoreMultiplier = mExtraScoreMultiplier*2f;
		
		Debug.Log("Double Score!!");
		
		yield return new WaitForSeconds(4f);

		Debug.Log("Double Score ENDED!!");

		mExtraScoreMultiplier = mExtraScoreMultiplier/2f;
	}

	public IEnumerator sizeUp(){
		
		// Scale is captured at the start and restored at the end. The sequence is a 0.2 s pop to
		// 1.7×, a 4 s hold at 1.5×, then a 0.2 s dip to 0.8×.
		Vector3 defScale = Player.transform.localScale;
		
		Player.transform.localScale = new Vector3(defScale.x*1.7f,defScale.y*1.7f,defScale.z*1.7f);
		yield return new WaitForSeconds(0.2f);
		Player.transform.localScale = new Vector3(defScale.x*1.5f,defScale.y*1.5f,defScale.z*1.5f);
		yield return new WaitForSeconds(4f);
		Player.transform.localScale = new Vector3(defScale.x*0.8f,defScale.y*0.8f,defScale.z*0.8f);
		yield return new WaitForSeconds(0.2f);
		Player.transform.localScale = defScale;
		
	}
	
	public IEnumerator sizeDown(){
		
		// Mirror of sizeUp with 0.4×, 0.6× and 1.2× stages around the captured scale.
		Vector3 defScale = Player.transform.localScale;
		
		Player.transform.localScale = new Vector3(defScale.x*0.4f,defScale.y*0.4f,defScale.z*0.4f);
		yield return new WaitForSeconds(0.2f);
		Player.transform.localScale = new Vector3(defScale.x*0.6f,defScale.y*0.6f,defScale.z*0.6f);
		yield return new WaitForSeconds(4f);
		Player.transform.localScale = new Vector3(defScale.x*1.2f,defScale.y*1.2f,defScale.z*1.2f);
		yield return new WaitForSeconds(0.2f);
		Player.transform.localScale = defScale;
		
	}

	public IEnumerator invisibleFa(){
		
		// 30 cycles of 0.2 s hidden and 0.1 s shown blink Player for about 9 seconds and end fully
		// opaque.
		int invisCounter = 0;		
		while (invisCounter < 30) {
			Player.transform.renderer.material.color = new Color32(255, 255, 255, 0);
			yield return new WaitForSeconds (0.2f);
			Player.transform.renderer.material.color = new Color32(255, 255, 255, 255);
			yield return new WaitForSeconds (0.1f);		
			invisCounter++;
		}		
	}

	public IEnumerator autoFire(){
	
		int i=0;
		// Spawns three fire objects at Player's position, 0.4 s apart.
		while(i < 3){
			GameObject fire = (GameObject)Instantiate(mFirePrefab);
			fire.transform.position = Player.transform.position;
			yield return new WaitForSeconds(0.4f);
			i++;
		}
	}

	public IEnumerator doubleFaTrigger(){

		m2ndPlayer.transform.position = Player.transform.position;
		// Parenting the second player to Player makes it follow drags. After 3 s it is hidden and
		// Player's shift and halved scale are undone.
		m2ndPlayer.transform.parent = Player.transform;
		m2ndPlayer.transform.renderer.enabled = true;
		m2ndPlayer.collider2D.enabled = true;
		Player.transform.localPosition += new Vector3(-1f,0,0);
		m2ndPlayer.transform.localPosition += new Vector3(2f,0,0);
		Player.transform.localScale *= 0.5f;

		yield return new WaitForSeconds (3f);

		mPlayerScript.bIsDoubleFa = false;
		m2ndPlayerScript.bIsDoubleFa = false;
		m2ndPlayer.transform.renderer.enabled = false;
		m2ndPlayer.collider2D.enabled = false;
		Player.transform.localPosition += new Vector3(1f,0,0);
		Player.transform.localScale *= 2f;
	}

	void OnEnable(){
		// Subscribed on enable and removed on both disable and destroy; removing a handler that is
		// not attached has no effect.
		EasyTouch.On_Drag += On_Drag;
	}
	
	void OnDisable(){
		UnsubscribeEvent();
	}
	
	void OnDestroy(){
		UnsubscribeEvent();	
		// Used parts are kept only when the scene is being restarted.
		if(!mBRestarting){
			GameProperties.UsedParts.Clear();
		}
	}
	
	void UnsubscribeEvent(){
		EasyTouch.On_Drag -= On_Drag;		           
	}

	private void On_Drag(Gesture gesture){
		// Reacts only to the first finger dragging over the object named DragCollider, and not
		// while time is frozen or during a pit stop.
		if (gesture.fingerIndex == 0 && gesture.pickObject.name == "DragCollider" && Time.timeScale != 0 && !mDisableMovement) {
			Vector3 newPosition = gesture.GetTouchToWordlPoint(10f, false);
			// A finger at x=5.2 is clamped to 4, which puts Player at -4 under the default
			// direction.
			if(newPosition.x < -4f)
				newPosition.x = -4f;
			else if(newPosition.x > 4f)
				newPosition.x = 4f;
			Player.transform.position = new Vector3(mControlDirection*newPosition.x, Player.transform.position.y, Player.transform.position.z);
			// The finger marker follows the finger unmirrored, offset only in y.
			finger.transform.position = new Vector3(newPosition.x, newPosition.y+mFingerYOffset, finger.transform.position.z);
		}
	}

	void PopulateClassicLevelUnlockScoreDictionary(){
		// Maps a level to the score that unlocks it; Add throws on a repeated key, so each table
		// is filled only once.
		mClassicLevelUnlockScoreDictionary.Add (2,750);
		mClassicLevelUnlockScoreDictionary.Add (3,1500);
		mClassicLevelUnlockScoreDictionary.Add (4,3000);
	}

	void PopulateArcadeLevelUnlockScoreDictionary(){
		mArcadeLevelUnlockScoreDictionary.Add (6,750);
		mArcadeLevelUnlockScoreDictionary.Add (7,1500);
		mArcadeLevelUnlockScoreDictionary.Add (8,1500);
	}


}
