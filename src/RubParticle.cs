/*
 * Shows a rubbing particle effect while this object overlaps an obstacle and counts those overlaps
 * in the mDragCounter of the loaded scene's script. Update hides the effect whenever the parent's
 * renderer is disabled.
 */
using UnityEngine;

public class RubParticle : MonoBehaviour {

	public GameObject mParticleSystem;
	public GameSceneScript mGameSceneScript;
	public TutorialSceneScript mTutorialSceneScript;
	
	void Update(){
		if (!gameObject.transform.parent.renderer.enabled) {
			mParticleSystem.SetActive (false);
		}

	}
	void OnTriggerEnter2D(Collider2D coll)
	{

		// A null mGameSceneScript, as in the tutorial, counts as not immortal.
		if ((mGameSceneScript == null || !mGameSceneScript.mIsImmortal) && coll.gameObject.tag == "Obstacle") {
			mParticleSystem.SetActive (true);

			if(Application.loadedLevelName == "GameScene")mGameSceneScript.mDragCounter ++;
			else if(Application.loadedLevelName == "TutorialScene")
				mTutorialSceneScript.mDragCounter++;
	

		}
		

	}

	void OnTriggerExit2D(Collider2D coll)
	{


		if (coll.gameObject.tag == "Obstacle") {
			mParticleSystem.SetActive (false);

			// In GameScene the counter is lowered only while above zero.
			if(Application.loadedLevelName == "GameScene" && mGameSceneScript.mDragCounter > 0)	mGameSceneScript.mDragCounter --;
			else if(Application.loadedLevelName == "TutorialScene") mTutorialSceneScript.mDragCounter--;
		}


	}
}
