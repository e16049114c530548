/*
 * Handles one player object's reaction to the level. An obstacle contact in OnCollisionStay2D
 * kills it once: it plays directional death animations for this player and, when paired, for the
 * other player, stops the scene's sounds and starts GameEndCoroutine. That coroutine hides this
 * player and its partner and, after 2.2 seconds, passes the rounded-up distance to
 * mGameEndedScript. OnTriggerEnter2D dispatches on the touched trigger's tag: switch and fall
 * triggers make mLevelGeneratorScript move level parts, and pickups start effect coroutines on the
 * scene or level script. Shared run state such as mIsCrashed, mSpeed and mDistance lives on
 * mGameSceneScript.
 */
using UnityEngine;
using System.Collections;

public class PlayerScript : MonoBehaviour {

	public LevelGenerator mLevelGeneratorScript;
	public GameSceneScript mGameSceneScript;

	public GameObject mFakeObjectForGameEnded;
	public GameObject mLeftDeathAnimation;
	public GameObject mRightDeathAnimation;
	public GameEndedScript mGameEndedScript;

	public AudioSource mDeathSound;
	public AudioSource mRubSound;
	public AudioSource mPickupSound;

	public GameObject mPauseButton;

	/// <summary>
	/// Set by a DoubleFaTrigger pickup; while true, a death of the object named "Player" also kills
	/// the second player through m2ndPlayerScript.
	/// </summary>
	public bool bIsDoubleFa;

	/// <summary>
	/// Latches on the first obstacle contact so the death sequence runs once, even though
	/// OnCollisionStay2D fires on every physics step while touching.
	/// </summary>
	private bool mIsCollided;

	/// <summary>
	/// Places the chosen animation at the player's position and parents it under
	/// mFakeObjectForGameEnded, the same parent GameEndCoroutine gives the player; any string other
	/// than "Left" or "Right" does nothing.
	/// </summary>
	public void Die(string DeathDirection){
		if (DeathDirection == "Left") {
			mLeftDeathAnimation.transform.position = gameObject.transform.position;
			mLeftDeathAnimation.transform.parent = mFakeObjectForGameEnded.transform ;
			mLeftDeathAnimation.SetActive (true);
		} else if(DeathDirection == "Right"){
			mRightDeathAnimation.transform.position = gameObject.transform.position;
			mRightDeathAnimation.transform.parent = mFakeObjectForGameEnded.transform;
			mRightDeathAnimation.SetActive (true);
		}

	}


	void OnCollisionStay2D(Collision2D coll)
	{

		if (!mIsCollided && coll.gameObject.tag == "Obstacle") {
			mIsCollided = true;

			Debug.Log ("Collide");
			if(this.gameObject.name == "Player"){
				// Only the first contact point is checked: contact x 3.1 against player x 3.0
				// picks "Left" for this player and the opposite side "Right" for the partner.
				if (coll.contacts[0].point.x >= this.gameObject.transform.position.x) {
					Die("Left");
					if (bIsDoubleFa) mGameSceneScript.m2ndPlayerScript.Die("Right");
				}else{
					Die("Right");
					if (bIsDoubleFa) mGameSceneScript.m2ndPlayerScript.Die("Left");
				}

			}else if(this.gameObject.name == "Player1"){
				// Unlike "Player", this branch kills the partner mPlayerScript without checking
				// bIsDoubleFa.
				if (coll.contacts[0].point.x >= this.gameObject.transform.position.x) {
					Die("Left");
					mGameSceneScript.mPlayerScript.Die("Right");
				}else{
					Die("Right");
					mGameSceneScript.mPlayerScript.Die("Left");
				}
			}

			mGameSceneScript.mIsCrashed = true;


			mPauseButton.SetActive(false);
			mRubSound.enabled = false;
			mGameSceneScript.mMusic.Stop ();
			if (mGameSceneScript.mBackwardsSound.isPlaying) mGameSceneScript.mBackwardsSound.Stop ();
			if (mGameSceneScript.mVibrateSound.isPlaying) mGameSceneScript.mVibrateSound.Stop ();
			if (mGameSceneScript.mQuakeSound.isPlaying) mGameSceneScript.mQuakeSound.Stop ();
			// The death sound plays only when the SoundEnabled preference is 1; an unset key reads
			// as 0, so it stays silent.
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mDeathSound.Play();
			// The object name tells the coroutine which partner object to hide.
			StartCoroutine(GameEndCoroutine(gameObject.name));
		}
	}


	/// <summary>
	/// Disables this player's collider and renderer, then the partner's, so neither can collide or
	/// show during the death animation.
	/// </summary>
	IEnumerator GameEndCoroutine(string GameObjectName){
		gameObject.collider2D.enabled = false;
		gameObject.renderer.enabled = false;

		if (GameObjectName == "Player") {
						gameObject.transform.parent = mFakeObjectForGameEnded.transform;
			mGameSceneScript.m2ndPlayer.collider2D.enabled = false;
			mGameSceneScript.m2ndPlayer.renderer.enabled = false;
				} else if (GameObjectName == "Player1") {
						mGameSceneScript.Player.transform.parent = mFakeObjectForGameEnded.transform;
			mGameSceneScript.Player.collider2D.enabled = false;
			mGameSceneScript.Player.renderer.enabled = false;
				}
		mGameSceneScript.finger.SetActive (false);
		mGameSceneScript.mSpeed = 1f;
		yield return new WaitForSeconds (2.2f);
		// CeilToInt rounds the distance up, so 12.1 is reported as 13.
		mGameEndedScript.EnableGameEnded(Mathf.CeilToInt(mGameSceneScript.mDistance));	
	}



	void OnTriggerEnter2D(Collider2D coll)
	{

		if (coll.gameObject.tag == "SwitchTrigger") {
			// FrontTrigger takes no action here; only BackTrigger is switched off and makes the
			// generator disable the back part.
			if(coll.gameObject.name == "FrontTrigger"){

			}else if(coll.gameObject.name == "BackTrigger"){
				coll.gameObject.SetActive(false);
				mLevelGeneratorScript.disableBackPart();

			}
		} else if (coll.gameObject.tag == "FallTrigger") {

			// The front part is prepared before it is enabled, and the scene's fall starts only
			// after both steps.
			mLevelGeneratorScript.prepareFrontPart();
			mLevelGeneratorScript.enableFrontPart();
			mGameSceneScript.fall();

		} else if (coll.gameObject.tag == "SpeedUpTrigger") {

			// Deactivating the pickup first stops it from triggering again; every pickup branch
			// below follows the same sound-gated pattern.
			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.speedUp());			

		} else if (coll.gameObject.tag == "SpeedDownTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.speedDown());			

		} else if (coll.gameObject.tag == "PitStopTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.stopForPitStop());			

		} else if (coll.gameObject.tag == "ReverseControlTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.reverseControls());			

		} else if (coll.gameObject.tag == "ImmortalTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.activateImmortal(4f));			

		} else if (coll.gameObject.tag == "WhiteTextureTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();

			StartCoroutine(mLevelGeneratorScript.switchToWhiteTexture());			

		} else if (coll.gameObject.tag == "DoubleScoreTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.activateDoubleScore());			

		} else if (coll.gameObject.tag == "InvisibleEnvironmentTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mLevelGeneratorScript.activateInvisibleEnvironment());			

		} else if (coll.gameObject.tag == "ReverseMovementTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.activateReverseMovement());			

		}else if (coll.gameObject.tag == "FaSizeUpTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.sizeUp());			

		} else if (coll.gameObject.tag == "FaSizeDownTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.sizeDown());			

		} else if (coll.gameObject.tag == "InvisibleFaTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.invisibleFa());			

		}else if (coll.gameObject.tag == "AutoFireTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			StartCoroutine(mGameSceneScript.autoFire());			

		}else if (coll.gameObject.tag == "DoubleFaTrigger") {

			coll.gameObject.SetActive(false);
			if (PlayerPrefs.GetInt ("SoundEnabled") == 1) mPickupSound.Play();
			// The flag is set before the coroutine starts, so a crash from this point on also
			// kills the second player.
			bIsDoubleFa = true;
			StartCoroutine(mGameSceneScript.doubleFaTrigger());			

		}

	}
}
