/*
 * Turns level XML files into scrolling terrain made of two reusable halves, terrain part 1 and
 * terrain part 2, each with a left and a right plane. Start loads every Easy, Medium and Hard part
 * into dictionaries keyed by difficulty plus part number, then calls generateLevel, which picks a
 * key and builds polygon meshes and colliders, obstacle objects and powerups for one half. The
 * choice of key is recorded in GameProperties.UsedParts, so a continued game replays the same
 * sequence before it picks new parts. The trigger callbacks prepareFrontPart, enableFrontPart and
 * disableBackPart move the halves forward in turn, flip mPartSwitch and destroy objects from the
 * part before. Level-specific coroutines change textures, tiling, colors and plane positions while
 * the scene runs.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
public class LevelGenerator : MonoBehaviour {
	
	/// <summary>
	/// Resource folder for the part XMLs; populateAssetMap appends "/Easy/Original/MainPlanes1" and
	/// similar paths to it.
	/// </summary>
	private string XmlRootPath = "LevelXmls/StandardLevels";
	
	/// <summary>
	/// Folder holding the single Tutorial XML, read only for its left and right line points.
	/// </summary>
	private string TutorialXmlRootPath = "LevelXmls/TutorialLevel";
	
	private XmlDocument xmlDoc;
	private TextAsset textXml;
	
	/// <summary>
	/// Left and right terrain planes of part 1; when mPartSwitch is true, drawPolygon writes their
	/// mesh and PolygonCollider2D.
	/// </summary>
	public GameObject mLeftPlane1;
	public GameObject mRightPlane1;
	
	/// <summary>
	/// Left and right terrain planes of part 2, used when mPartSwitch is false.
	/// </summary>
	public GameObject mLeftPlane2;
	public GameObject mRightPlane2;
	
	/// <summary>
	/// Start planes, placed by generateLevel at the bottom of each new line and recolored by the
	/// color coroutines.
	/// </summary>
	public GameObject mStartPlane1;
	public GameObject mStartPlane2;
	
	/// <summary>
	/// mEndPlane1 and mEndPlane2 are positioned at the top of each line; their Part1 and Part2
	/// children are what the color coroutines tint.
	/// </summary>
	public GameObject mEndPlane1;
	public GameObject mEndPlane1Part1;
	public GameObject mEndPlane1Part2;
	public GameObject mEndPlane2;
	public GameObject mEndPlane2Part1;
	public GameObject mEndPlane2Part2;
	
	/// <summary>
	/// Instantiated once per obstacle polygon in drawObject.
	/// </summary>
	public GameObject mPlanePrefab;
	
	/// <summary>
	/// generateLevel places the back trigger at a quarter of the line's final height and the front
	/// trigger at three quarters.
	/// </summary>
	public GameObject mFrontTrigger1;
	public GameObject mBackTrigger1;
	
	public GameObject mFrontTrigger2;
	public GameObject mBackTrigger2;
	
	/// <summary>
	/// Placed at the line's final height.
	/// </summary>
	public GameObject mFallTrigger1;
	public GameObject mFallTrigger2;
	
	/// <summary>
	/// Root objects of the two halves; prepareFrontPart moves them, enableFrontPart activates them
	/// and disableBackPart deactivates them.
	/// </summary>
	public GameObject mTerrainPart1;
	public GameObject mTerrainPart2;
	
	/// <summary>
	/// setTexture draws a random entry from mTextures when scaling is off, and drawPolygon and
	/// drawObject set entry 0 on new geometry.
	/// </summary>
	public Texture[] mTextures;
	/// <summary>
	/// Used when scaling is on; switchToWhiteTexture reads index 24, so this array needs at least
	/// 25 entries.
	/// </summary>
	public Texture[] mScalableTextures;
	
	/// <summary>
	/// Its background color is changed by the color coroutines.
	/// </summary>
	public Camera mMainCamera;
	
	/// <summary>
	/// Counts prepareFrontPart calls; each new part is shifted up by mPartOffset * (last left-line
	/// y + 15). mZOffset grows by 150 per part.
	/// </summary>
	private int mPartOffset = 0;
	private float mZOffset = 0.0f;
	
	private float mColorChangeInterval = 0.01f;
	/// <summary>
	/// Wait between changeTexture ticks; it starts at 20 s and is redrawn between 20 and 30 s every
	/// tenth tick.
	/// </summary>
	private float mPatternChangeInterval = 20.0f;
	private float mTileChangeInterval = 0.5f;
	
	/// <summary>
	/// Reassigned by each drawPolygon and drawObject call; Triangulate is started right after each
	/// assignment, so a later reassignment does not swap the triangulator used by an earlier call.
	/// </summary>
	private Triangulator mTriangulator;
	
	//For polygon
	Vector3[] mLine1;
	/// <summary>
	/// mLine1 and mLine2 hold the left and right line points of the part built last; the last y of
	/// mLine1 sets trigger, plane and offset heights.
	/// </summary>
	Vector3[] mLine2;
	
	/// <summary>
	/// Combined with mDifficulty it forms the dictionary key, for example "Medium4".
	/// </summary>
	private int mPartNumber = 0; //The number in the name of generated line xml, like Rewind1 or Rewind2...
	
	/// <summary>
	/// resetAvailableParts refills it with 1..mTotalPartsCount at each change of difficulty; the
	/// Easy and Medium picks remove the chosen part, the Hard picks do not, so Hard parts can
	/// repeat.
	/// </summary>
	private List<int> mAvailableParts = new List<int>(); //A list that holds the actual parts that has not passed yet
	
	/// <summary>
	/// Set in Start when UsedParts already holds entries; while it is true, generateLevel replays
	/// those entries in order.
	/// </summary>
	private bool mContinueAvailable = false; //A variable that checks if there is an on going game...
	/// <summary>
	/// Index of the next UsedParts entry to replay.
	/// </summary>
	private int mContinuePartCounter = 0;
	
	/// <summary>
	/// True means the next generateLevel call builds into the part 1 planes and triggers; only
	/// disableBackPart flips it.
	/// </summary>
	private bool mPartSwitch = true;
	
	private GameSceneScript mSceneScript;
	
	/// <summary>
	/// Selects mScalableTextures in setTexture and marks that the changeTile animation should run.
	/// </summary>
	private bool mIsScalingActive = false;
	
	//List of active objects
	private List<Vector3[]> mObjectList = new List<Vector3[]>();
	/// <summary>
	/// Obstacles of the newest part; generateObjects moves them to mOldObjects, and disableBackPart
	/// destroys that list.
	/// </summary>
	private List<GameObject> mCurrentObjects = new List<GameObject>();
	
	//List of objects to destroy
	private List<GameObject> mOldObjects = new List<GameObject>();
	
	private float mEdgeOffsetForCloneCollider = 0.32f; //The value that offsets the collider not to take contact force twice
	
	/// <summary>
	/// Keys are "Easy1".."Hard6" for the standard parts; the point dictionaries also hold
	/// "Tutorial".
	/// </summary>
	private Dictionary<string, List<Vector3[]>> mXmlObjectsDictionary = new Dictionary<string, List<Vector3[]>>();
	private Dictionary<string, Vector3[]> mXmlRightPointsDictionary = new Dictionary<string, Vector3[]>();
	private Dictionary<string, Vector3[]> mXmlLeftPointsDictionary = new Dictionary<string, Vector3[]>();
	
	/// <summary>
	/// Starts at 1 and is increased by enableFrontPart; at 3, 6 and 9 (multiples of
	/// mPartsToPickCount) decideScaling forces the scaling textures.
	/// </summary>
	private int mPartCounter = 1; //Used for scale
	
	private string mDifficulty = "Easy"; //Difficulty string to be appended in the beggning of xml file name
	
	/// <summary>
	/// Six XML parts exist per difficulty, and three of them are played before the difficulty goes
	/// up.
	/// </summary>
	private int mTotalPartsCount = 6;
	private int mPartsToPickCount = 3;
	
	/// <summary>
	/// When set, setTexture uses mSpesificTextureIndex instead of a random index.
	/// </summary>
	private bool mSetSpesificTexture;
	private int mSpesificTextureIndex;
	
	private int[] mLevel6TextureIndexes;
	
	#region Powerup Logic 
	public GameObject mSpeedUpPrefab;
	public GameObject mSpeedDownPrefab;
	
	public GameObject mReverseControlPrefab;
	public GameObject mReverseMovementPrefab;
	
	/// <summary>
	/// XML element names under RootPoints/Powerups; the dotted name marks a combined entry that
	/// generatePowerups splits on '.' to choose one of the two prefabs.
	/// </summary>
	private string[] mPowerupNames = {"Speedup", "Speeddown", 
		"ReverseControl.ReverseMovement"};
	
	/// <summary>
	/// Powerups of the newest part and of the part before it, handled the same way as the obstacle
	/// lists.
	/// </summary>
	private List<GameObject> mOldPowerups = new List<GameObject>();
	private List<GameObject> mCurrentPowerups = new List<GameObject>();
	
	/// <summary>
	/// Per part key, maps the powerup name plus an object index (for example "Speedup2") to its
	/// position.
	/// </summary>
	private Dictionary<string, Dictionary<string, Vector3>> 
		mXmlPowerupObjectsDictionary =  new Dictionary<string, Dictionary<string, Vector3>>();
	#endregion
	
	// Use this for initialization
	void Start () {

		// mQuakeSound, mVibrateSound and mSpeed are read from this component by the coroutines.
		mSceneScript = this.gameObject.GetComponent<GameSceneScript>();
		populateLevelSpesificTextureIndexes();
		// Must run before populateAssetMap, which reads mTotalPartsCount and XmlRootPath.
		setLevelSpecificTerrainParts();
		populateAssetMap();
		
		// A non-empty UsedParts from an earlier run means the part sequence should be replayed.
		if (GameProperties.UsedParts.Count != 0)
			mContinueAvailable = true;
		
		// Fills mAvailableParts before the first generateLevel call, which is made with
		// isFirstPart true so the first terrain is drawn without the triangulation wait.
		resetAvailableParts();

		//Start generation sequence...
		generateLevel(true);
		
		// The effect coroutines run only in GameScene; Level 4 animates tiling, Level 5 fades
		// colors and Level 8 shakes the planes.
		if (Application.loadedLevelName == "GameScene") {
			//Start texture change coroutine...
			StartCoroutine(changeTexture());
			
			if (GameProperties.Level == 4) {
				StartCoroutine(changeTile());
			} else if (GameProperties.Level == 5) {
				StartCoroutine(switchColorSmooth());
			} else if (GameProperties.Level == 8) {
				StartCoroutine(activateDynamicEnvironment());
			}
		}
	}
	
	/// <summary>
	/// For levels up to 8 it sets the same values the fields start with; other levels keep those
	/// initial values.
	/// </summary>
	private void setLevelSpecificTerrainParts() {
		if (GameProperties.Level <= 8) {
			mTotalPartsCount = 6;
			mPartsToPickCount = 3;
			XmlRootPath = "LevelXmls/StandardLevels";
		} 
	}
	
	/// <summary>
	/// Fills a fixed table of five texture indexes.
	/// </summary>
	private void populateLevelSpesificTextureIndexes() {
		mLevel6TextureIndexes = new int[5];
		mLevel6TextureIndexes[0] = 0;
		mLevel6TextureIndexes[1] = 4;
		mLevel6TextureIndexes[2] = 6;
		mLevel6TextureIndexes[3] = 9;
		mLevel6TextureIndexes[4] = 11;
	}
	
	/// <summary>
	/// For example, with mTotalPartsCount 6 the list becomes [1, 2, 3, 4, 5, 6].
	/// </summary>
	private void resetAvailableParts() {
		mAvailableParts.Clear();
		
		for (int i = 1; i <= mTotalPartsCount; i++) {
			mAvailableParts.Add(i);
		}
	}
	
	#region TEXTURE
	
	/// <summary>
	/// Shows scalable texture 24 on all planes and objects for 4 s, then a random scalable texture;
	/// both calls pass true, so the scalable set stays until the next changeTexture tick.
	/// </summary>
	public IEnumerator switchToWhiteTexture() {
		
		mSetSpesificTexture = true;
		mSpesificTextureIndex = 24;
		
		setTexture(true);
		yield return new WaitForSeconds(4.0f);
		
		mSetSpesificTexture = false;
		setTexture(true);
		
		Debug.Log("Speed UP!!");
	}
	
	
	/// <summary>
	/// Runs 20 cycles of 0.5 s with _TintColor alpha 0, then 0.2 s with alpha 1, about 14 s in all,
	/// and ends visible; every material it touches needs a _TintColor property.
	/// </summary>
	public IEnumerator activateInvisibleEnvironment() {
		
		int invisibilityCount = 0;
		
		while(invisibilityCount < 20) {
			//Make invisible
			
            mLeftPlane1.renderer.material.SetColor("_TintColor", 
                new Color(1f, 1f, 1f, 0f));
            mRightPlane1.renderer.material.SetColor("_TintColor", 
                new Color(1f, 1f, 1f, 0f));
            
            mLeftPlane2.renderer.material.SetColor("_TintColor", 
                new Color(1f, 1f, 1f, 0f));
            mRightPlane2.renderer.material.SetColor("_TintColor", 
                new Color(1f, 1f, 1f, 0f));
			
			// Both lists are covered so that obstacles of the current and the previous part blink
			// together.
			foreach (GameObject obj in mCurrentObjects) {
                obj.renderer.material.SetColor("_TintColor", 
                    new Color(1f, 1f, 1f, 0f));
			}
			
			foreach (GameObject obj in mOldObjects) {
                obj.renderer.material.SetColor("_TintColor", 
                    new Color(1f, 1f, 1f, 0f));
			}
			
			yield return new WaitForSeconds(0.5f);
			
			//Make visible
			
            mLeftPlane1.renderer.material.SetColor("_TintColor", 
                new Color(1f, 1f, 1f, 1f));
            mRightPlane1.renderer.material.SetColor("_TintColor", 
                new Color(1f, 1f, 1f, 1f));
            
            mLeftPlane2.renderer.material.SetColor("_TintColor", 
                new Color(1f, 1f, 1f, 1f));
            mRightPlane2.renderer.material.SetColor("_TintColor", 
                new Color(1f, 1f, 1f, 1f));
            
			foreach (GameObject obj in mCurrentObjects) {
                obj.renderer.material.SetColor("_TintColor", 
                    new Color(1f, 1f, 1f, 1f));
			}
			
			foreach (GameObject obj in mOldObjects) {
                obj.renderer.material.SetColor("_TintColor", 
                    new Color(1f, 1f, 1f, 1f));
			}
			
			yield return new WaitForSeconds(0.2f);
			
			invisibilityCount++;
		}
	}
	
	
	/// <summary>
	/// Plane x is first set to -1 and 1, and the starting y values are stored as the rest heights
	/// that every move returns to.
	/// </summary>
	private IEnumerator activateDynamicEnvironment() {

		mLeftPlane1.transform.localPosition = 
			new Vector3(
				-1.0f,
				mLeftPlane1.transform.localPosition.y,
				mLeftPlane1.transform.localPosition.z);
		
		mLeftPlane2.transform.localPosition = 
			new Vector3(
				-1.0f,
				mLeftPlane2.transform.localPosition.y,
				mLeftPlane2.transform.localPosition.z);
		
		mRightPlane1.transform.localPosition = 
			new Vector3(
				1.0f,
				mRightPlane1.transform.localPosition.y,
				mRightPlane1.transform.localPosition.z);
		
		mRightPlane2.transform.localPosition = 
			new Vector3(
				1.0f,
				mRightPlane2.transform.localPosition.y,
				mRightPlane2.transform.localPosition.z);
		
		if (PlayerPrefs.GetInt("SoundEnabled") == 1)
			mSceneScript.mQuakeSound.Play();
		
		float left1OriginalY = mLeftPlane1.transform.localPosition.y;
		float left2OriginalY = mLeftPlane2.transform.localPosition.y;
		float right1OriginalY = mRightPlane1.transform.localPosition.y;
		float right2OriginalY = mRightPlane2.transform.localPosition.y;
		
		float timeSpent = 0.0f;
		
		float leftPlaneX = 0.0f;
		float rightPlaneX = 0.0f;
		
		float leftPlaneY = 0.0f;
		float rightPlaneY = 0.0f;
		
		float switchTime = 0.0f;
		
		int modIndex = 0;
		
		// Each pass makes one out move to the target and one move back to rest, each lasting
		// switchTime.
		while (true) {

			// timeSpent is a budget, reduced by switchTime once per pass. From the start the
			// phases run as: 5 s of independent random moves (modIndex 1), 2 s of 0.05 s moves
			// toward x near zero with the vibrate sound (modIndex 2), 5 s of linked moves
			// (modIndex 3), 2 s of the 0.05 s moves again (modIndex 0), and then the cycle
			// repeats.
			if (timeSpent <= 0.0f) {
				
				Debug.Log("CYCLE ENDED!");
				mSceneScript.mVibrateSound.Stop();
				
				// The index tested here is the phase that just ended; modIndex++ below selects the
				// phase that runs next.
				if (modIndex == 0 || modIndex == 2) {
					timeSpent = 5.0f;
					
				} else if (modIndex == 1 ||
						   modIndex == 3) {
					
					leftPlaneX = -0.0001f;
					rightPlaneX = 0.0001f;
					
					leftPlaneY = 0.0f;
					rightPlaneY = 0.0f;
					
					switchTime = 0.05f;
				
					timeSpent = 2.0f;
					
					if (PlayerPrefs.GetInt("SoundEnabled") == 1)
						mSceneScript.mVibrateSound.Play();
				}
				
				modIndex++;
				
				if (modIndex > 3)
					modIndex = 0;
			}

			// In phase 1 the sides move independently, with x between -1.5 and 0 on the left and 0
			// to 1.5 on the right, y within ±3 of rest, and each move lasting 0.5 to 1.5 s.
			if (modIndex == 1) {
				
				leftPlaneX = UnityEngine.Random.Range(-1.5f, 0.0f);
				rightPlaneX = UnityEngine.Random.Range(0.0f, 1.5f);
				
				leftPlaneY = UnityEngine.Random.Range(-3.0f, 3.0f);
				rightPlaneY = UnityEngine.Random.Range(-3.0f, 3.0f);
				switchTime = UnityEngine.Random.Range(0.5f, 1.5f);
				
			} else if (modIndex == 3) {
				
				leftPlaneX = UnityEngine.Random.Range(-2.0f, 0.0f);
				// In phase 3 the sides move together: rightX = leftX + 2 keeps the gap of 2 from
				// the rest position. For example, leftX -1.3 gives rightX 0.7, and both get the
				// same y offset.
				rightPlaneX = 2.0f + leftPlaneX;
				
				leftPlaneY = UnityEngine.Random.Range(-3.0f, 3.0f);
				rightPlaneY = leftPlaneY;
				
				switchTime = UnityEngine.Random.Range(0.2f, 0.8f);
			}
			
			timeSpent -= switchTime;
			
			bool bMovePart1 = false;
			bool bMovePart2 = false;
			
			// Only a half that is active in the hierarchy is moved, so a deactivated part keeps
			// its position.
			if (mTerrainPart1.activeInHierarchy) {
				bMovePart1 = true;
			}
			
			if (mTerrainPart2.activeInHierarchy) {
				bMovePart2 = true;
			}
			
			Vector3 left1TempLoc = mLeftPlane1.transform.localPosition;
			Vector3 left2TempLoc = mLeftPlane2.transform.localPosition;
			
			Vector3 right1TempLoc = mRightPlane1.transform.localPosition;
			Vector3 right2TempLoc = mRightPlane2.transform.localPosition;
			
			float elapsedTime = 0.0f;
			
			// The Lerp starts from the position captured before the loop; the loop ends as soon as
			// elapsedTime reaches switchTime, so the last step can fall slightly short of the
			// target, and the return move starts from wherever the plane ended.
			while (elapsedTime < switchTime) {

				if (bMovePart1) {
					mLeftPlane1.transform.localPosition = Vector3.Lerp(left1TempLoc, 
						new Vector3(leftPlaneX,
							left1OriginalY + leftPlaneY,
							mLeftPlane1.transform.localPosition.z),
						(elapsedTime / switchTime));
					
					mRightPlane1.transform.localPosition = Vector3.Lerp(right1TempLoc, 
						new Vector3(rightPlaneX,
							right1OriginalY + rightPlaneY,
							mRightPlane1.transform.localPosition.z),
						(elapsedTime / switchTime));
				}
				
				if (bMovePart2) {
					mLeftPlane2.transform.localPosition = Vector3.Lerp(left2TempLoc, 
						new Vector3(leftPlaneX,
							left2OriginalY + leftPlaneY,
							mLeftPlane2.transform.localPosition.z),
						(elapsedTime / switchTime));
					
					mRightPlane2.transform.localPosition = Vector3.Lerp(right2TempLoc, 
						new Vector3(rightPlaneX,
							right2OriginalY + rightPlaneY,
							mRightPlane2.transform.localPosition.z),
						(elapsedTime / switchTime));
				}
				
				elapsedTime += Time.deltaTime;
				
				yield return new WaitForEndOfFrame();
			}
			
			left1TempLoc = mLeftPlane1.transform.localPosition;
			left2TempLoc = mLeftPlane2.transform.localPosition;
			
			right1TempLoc = mRightPlane1.transform.localPosition;
			right2TempLoc = mRightPlane2.transform.localPosition;
			
			elapsedTime = 0.0f;
			
			while (elapsedTime < switchTime) {
				
				if (bMovePart1) {
					mLeftPlane1.transform.localPosition = Vector3.Lerp(left1TempLoc, 
						new Vector3(-1.0f,
							left1OriginalY,
							mLeftPlane1.transform.localPosition.z),
						(elapsedTime / switchTime));
					
					mRightPlane1.transform.localPosition = Vector3.Lerp(right1TempLoc, 
						new Vector3(1.0f,
							right1OriginalY,
							mRightPlane1.transform.localPosition.z),
						(elapsedTime / switchTime));
				}
				
				if (bMovePart2) {
					mLeftPlane2.transform.localPosition = Vector3.Lerp(left2TempLoc, 
						new Vector3(-1.0f,
							left2OriginalY,
							mLeftPlane2.transform.localPosition.z),
						(elapsedTime / switchTime));
				
					mRightPlane2.transform.localPosition = Vector3.Lerp(right2TempLoc, 
						new Vector3(1.0f,
							right2OriginalY,
							mRightPlane2.transform.localPosition.z),
						(elapsedTime / switchTime));
				}
				
				elapsedTime += Time.deltaTime;
				
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/**********************************************************/
	private void setTexture(bool isScalingActive) {
			
			Texture[] textures;
			
			if (isScalingActive) {
				textures = mScalableTextures;
			} else {
				textures = mTextures;
			}
			//Get random texture index...
			
			int index = UnityEngine.Random.Range(0, textures.Length);
			
			if (mSetSpesificTexture) {
				index = mSpesificTextureIndex;
			}
			
			//Set left and right planes with the same texture...
			mLeftPlane1.renderer.material.mainTexture = textures[index];
			mRightPlane1.renderer.material.mainTexture = textures[index];
			
			mLeftPlane2.renderer.material.mainTexture = textures[index];
			mRightPlane2.renderer.material.mainTexture = textures[index];
			
			foreach (GameObject obj in mCurrentObjects) {
				obj.renderer.material.mainTexture = textures[index];
			}
		
			foreach (GameObject obj in mOldObjects) {
				obj.renderer.material.mainTexture = textures[index];
			}
		}
	/***********************************************************/
	
	#endregion
	#region COLOR
	
	private IEnumerator switchColorSudden() {

		// Shows colorArray[0] first, then every 17 to 20 s flickers through random palette colors
		// for 2 to 4 s of counted time, on the camera background, the start planes and the end
		// plane parts.
		int pickedColorIndex = 0;
		
		UnityEngine.Color[] colorArray = new UnityEngine.Color[12];

		colorArray[0] = new Color32(255, 0, 0, 255);
		colorArray[1] = new Color32(255, 0, 127, 255);
		colorArray[2] = new Color32(255, 0, 255, 255);
		colorArray[3] = new Color32(127, 0, 255, 255);
		colorArray[4] = new Color32(0, 0, 255, 255);
		colorArray[5] = new Color32(0, 127, 255, 255);
		colorArray[6] = new Color32(0, 255, 255, 255);
		colorArray[7] = new Color32(0, 255, 127, 255);
		colorArray[8] = new Color32(0, 255, 0, 255);
		
		colorArray[9] = new Color32(127, 255, 0, 255);
		colorArray[10] = new Color32(255, 255, 0, 255);
		colorArray[11] = new Color32(255, 127, 0, 255);

		while (true) {

			mMainCamera.backgroundColor = colorArray[pickedColorIndex];
			
			mStartPlane1.renderer.material.color = colorArray[pickedColorIndex];
			mStartPlane2.renderer.material.color = colorArray[pickedColorIndex];

			mEndPlane1Part1.renderer.material.color = colorArray[pickedColorIndex];
			mEndPlane1Part2.renderer.material.color = colorArray[pickedColorIndex];

			mEndPlane2Part1.renderer.material.color = colorArray[pickedColorIndex];
			mEndPlane2Part2.renderer.material.color = colorArray[pickedColorIndex];
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(17.0f, 20.0f));
			
			float elapsedTime = 0.0f;
			
			float switchTime = UnityEngine.Random.Range(2.0f, 4.0f);
			
			// The color changes every second frame, but only one deltaTime is added per change.
			while (elapsedTime < switchTime) {

				pickedColorIndex = UnityEngine.Random.Range(0, colorArray.Length); 
				
				mMainCamera.backgroundColor = colorArray[pickedColorIndex];
			
				mStartPlane1.renderer.material.color = colorArray[pickedColorIndex];
				mStartPlane2.renderer.material.color = colorArray[pickedColorIndex];

				mEndPlane1Part1.renderer.material.color = colorArray[pickedColorIndex];
				mEndPlane1Part2.renderer.material.color = colorArray[pickedColorIndex];

				mEndPlane2Part1.renderer.material.color = colorArray[pickedColorIndex];
				mEndPlane2Part2.renderer.material.color = colorArray[pickedColorIndex];

				elapsedTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
				
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Used for Level 5. It holds a color for 17 to 20 s, then picks a random target (possibly the
	/// same color) and fades toward it over 4 to 6 s.
	/// </summary>
	private IEnumerator switchColorSmooth() {
			
			//Create color palysite to pick random variety
			
			int pickedColorIndex = 0;
			UnityEngine.Color[] colorArray = new UnityEngine.Color[9];
			
			colorArray[0] = new Color32(0, 56, 70, 255);
			colorArray[1] = new Color32(97, 127, 144, 255);
			colorArray[2] = new Color32(0, 177, 193, 255);
			colorArray[3] = new Color32(255, 199, 14, 255);
			colorArray[4] = new Color32(0, 163, 136, 255);			
			colorArray[5] = new Color32(151, 113, 126, 255);			
			colorArray[6] = new Color32(133, 115, 98, 255);			
			colorArray[7] = new Color32(123, 138, 116, 255);			
			colorArray[8] = new Color32(158, 178, 144, 255);

			while (true) {
				
                mMainCamera.backgroundColor = colorArray[pickedColorIndex];
            
                mStartPlane1.renderer.material.color = colorArray[pickedColorIndex];
                mStartPlane2.renderer.material.color = colorArray[pickedColorIndex];

                mEndPlane1Part1.renderer.material.color = 
                    colorArray[pickedColorIndex];
                mEndPlane1Part2.renderer.material.color = 
                    colorArray[pickedColorIndex];

                mEndPlane2Part1.renderer.material.color = 
                    colorArray[pickedColorIndex];
                mEndPlane2Part2.renderer.material.color = 
                    colorArray[pickedColorIndex];
				
				yield return new WaitForSeconds(UnityEngine.Random.Range(17.0f, 20.0f));
				
				float elapsedTime = 0.0f;
				
				float switchTime = UnityEngine.Random.Range(4.0f, 6.0f);
				
				// The first 17 to 20 s use colorArray[0]; after that each hold shows the target of
				// the fade before it.
				pickedColorIndex = UnityEngine.Random.Range(0, colorArray.Length);

				while (elapsedTime < switchTime) {
					
					// Each frame lerps from the current background rather than from a fixed start,
					// so the approach slows as it nears the target. The planes lerp from the
					// background just updated, so they lead it slightly.
					mMainCamera.backgroundColor = 
						Color32.Lerp(mMainCamera.backgroundColor, 
							colorArray[pickedColorIndex],
							(elapsedTime / switchTime));
				
					mStartPlane1.renderer.material.color = 
						Color32.Lerp(mMainCamera.backgroundColor, 
							colorArray[pickedColorIndex],
							(elapsedTime / switchTime));
					
					mStartPlane2.renderer.material.color = 
						Color32.Lerp(mMainCamera.backgroundColor, 
							colorArray[pickedColorIndex],
							(elapsedTime / switchTime));

					mEndPlane1Part1.renderer.material.color = 
						Color32.Lerp(mMainCamera.backgroundColor, 
							colorArray[pickedColorIndex],
							(elapsedTime / switchTime));

					mEndPlane1Part2.renderer.material.color = 
						Color32.Lerp(mMainCamera.backgroundColor, 
							colorArray[pickedColorIndex],
							(elapsedTime / switchTime));

					mEndPlane2Part1.renderer.material.color = 
						Color32.Lerp(mMainCamera.backgroundColor, 
							colorArray[pickedColorIndex],
							(elapsedTime / switchTime));

					mEndPlane2Part2.renderer.material.color = 
						Color32.Lerp(mMainCamera.backgroundColor, 
							colorArray[pickedColorIndex],
							(elapsedTime / switchTime));
					
					elapsedTime += Time.deltaTime;
					yield return new WaitForEndOfFrame();
				}
			}
		}
	#endregion
	
	private IEnumerator changeTile() {
		
		// addedScale = 0.6 / (200 - 100) = 0.006 per step. Over 200 steps the tiling grows from
		// 0.2 to 1.4, then the sign flips and it shrinks back to 0.2, and so on.
		int tileChangeCounter = 200;
		
		float addedScale = 0.6f / (tileChangeCounter - 100);
		
		bool isCycleEnded = false;

		mLeftPlane1.renderer.material.mainTextureScale = new Vector2(0.2f, 0.2f);
		mRightPlane1.renderer.material.mainTextureScale = new Vector2(0.2f, 0.2f);

		mLeftPlane2.renderer.material.mainTextureScale = new Vector2(0.2f, 0.2f);
		mRightPlane2.renderer.material.mainTextureScale = new Vector2(0.2f, 0.2f);
		
		while(true) {
			// Waits at least one frame per step regardless of mTileChangeInterval.
			yield return new WaitForSeconds(0.01f);
			
			tileChangeCounter--;
			
			mLeftPlane1.renderer.material.mainTextureScale += 
				new Vector2(addedScale, addedScale);
			
			mRightPlane1.renderer.material.mainTextureScale += 
				new Vector2(addedScale, addedScale);
			
			mLeftPlane2.renderer.material.mainTextureScale += 
				new Vector2(addedScale, addedScale);
			
			mRightPlane2.renderer.material.mainTextureScale += 
				new Vector2(addedScale, addedScale);
			
			// Scrolls the texture by speed * deltaTime times the current tiling, so the scroll
			// rate on screen follows the zoom. All four planes use the left plane 1 tiling.
			float yOffset = -1.0f * mSceneScript.mSpeed * 
				Time.deltaTime * mLeftPlane1.renderer.material.mainTextureScale.y; 
			
			mLeftPlane1.renderer.material.mainTextureOffset += new Vector2(0.0f, yOffset);
			mRightPlane1.renderer.material.mainTextureOffset += new Vector2(0.0f, yOffset);
			
			mLeftPlane2.renderer.material.mainTextureOffset += new Vector2(0.0f, yOffset);
			mRightPlane2.renderer.material.mainTextureOffset += new Vector2(0.0f, yOffset);
			
			if (tileChangeCounter == 0) {
				
				mTileChangeInterval = UnityEngine.Random.Range(1.0f, 3.0f);
				
				tileChangeCounter = 200;
				
				addedScale *= -1.0f;
				
				if (!isCycleEnded)
					isCycleEnded = true;
				else {
					isCycleEnded = false;
				}
				
			}
		}
	}
	
	/// <summary>
	/// The first tick runs at once in Start, then every mPatternChangeInterval seconds. Outside
	/// parts 3, 6 and 9 and outside Level 4, each tick stops the tiling animation, resets the
	/// tiling and turns scaling on with a 1 in 8 chance (Range(0, 8) returns 0 to 7).
	/// </summary>
	private IEnumerator changeTexture() {
		
		int textureChangeCounter = 10;
		
		while (true) {
			
			if (mPartCounter != mPartsToPickCount &&
				mPartCounter != mPartsToPickCount * 2 &&
				mPartCounter != mPartsToPickCount * 3 &&
				GameProperties.Level != 4) {
				
				
				Debug.Log("STOP SCALE!");
				// StopCoroutine with a name only stops coroutines started with that name, so every
				// start and stop of changeTile here and in decideScaling uses the string form;
				// Level 4, which starts it by IEnumerator in Start, is excluded from all of them.
				StopCoroutine("changeTile");
				mIsScalingActive = false;
				mLeftPlane1.renderer.material.mainTextureScale = new Vector2(0.2f, 0.2f);
				mRightPlane1.renderer.material.mainTextureScale = new Vector2(0.2f, 0.2f);

				mLeftPlane2.renderer.material.mainTextureScale = new Vector2(0.2f, 0.2f);
				mRightPlane2.renderer.material.mainTextureScale = new Vector2(0.2f, 0.2f);
				
				int rand = UnityEngine.Random.Range(0, 8);
				
				if (rand == 0)
					mIsScalingActive = true;
			}
			
			// At parts 3, 6 and 9 the flag set by decideScaling is kept, so a new scalable texture
			// is chosen without restarting changeTile.
			if (mIsScalingActive) {
				
				setTexture(true);
				
				if (mPartCounter != mPartsToPickCount &&
					mPartCounter != mPartsToPickCount * 2 &&
				    mPartCounter != mPartsToPickCount * 3 &&
					GameProperties.Level != 4) {
					StartCoroutine("changeTile");
					Debug.Log("SCALE!");
				}
			} else {
				setTexture(false);			
			}
		
			textureChangeCounter--;
			
			if (textureChangeCounter == 0) {
				mPatternChangeInterval = UnityEngine.Random.Range(20.0f, 30.0f);
				textureChangeCounter = 10;
			}
			
			yield return new WaitForSeconds(mPatternChangeInterval);
		}
	}
	
	//Generates level with random map according to asset array
	void generateLevel (bool isFirstPart = false) {
		
		// Replay branch: entry k of UsedParts becomes the part number; Medium starts at k = 3 and
		// Hard at k = 6. After entries 3 and 6 the available list is refilled for the next
		// difficulty; otherwise the replayed part is removed so later new picks avoid it.
		if (mContinueAvailable) {
			
			if (mContinuePartCounter <= GameProperties.UsedParts.Count - 1) {
				
				if (mContinuePartCounter == mPartsToPickCount) {
					mDifficulty = "Medium";
				} else if (mContinuePartCounter == mPartsToPickCount * 2) {
					mDifficulty = "Hard";
				}
				
				mPartNumber = GameProperties.UsedParts[mContinuePartCounter];
				
				mContinuePartCounter++;
				
				if (mContinuePartCounter == mPartsToPickCount ||
				    mContinuePartCounter == mPartsToPickCount * 2) {
					resetAvailableParts();
				} else {
					
					Debug.Log("REMOVED : " 
						+ GameProperties.UsedParts[mContinuePartCounter - 1]);
					
					mAvailableParts.Remove(GameProperties.UsedParts[mContinuePartCounter - 1]);
				}

			} else {

				// Replay is over, so new parts are picked by how many entries UsedParts holds. For
				// example, UsedParts [2, 5] replays 2 and 5, and the third call picks an Easy part
				// from [1, 3, 4, 6].
				if (GameProperties.UsedParts.Count >= mPartsToPickCount * 2) {
					mDifficulty = "Hard";
					
					mContinueAvailable = false;
					
					int rand = UnityEngine.Random.Range(0, mAvailableParts.Count);
					
					mPartNumber = mAvailableParts[rand];
					
					GameProperties.UsedParts.Add(mAvailableParts[rand]);
					
				} else if (GameProperties.UsedParts.Count >= mPartsToPickCount) {
					
					mDifficulty = "Medium";
					
					mContinueAvailable = false;
					
					int rand = UnityEngine.Random.Range(0, mAvailableParts.Count);
					
					mPartNumber = mAvailableParts[rand];
					
					GameProperties.UsedParts.Add(mAvailableParts[rand]);
					
					mAvailableParts.RemoveAt(rand);
					
				} else {
					
					mDifficulty = "Easy";
					
					mContinueAvailable = false;
					
					int rand = UnityEngine.Random.Range(0, mAvailableParts.Count);
					
					mPartNumber = mAvailableParts[rand];
					
					GameProperties.UsedParts.Add(mAvailableParts[rand]);
					
					mAvailableParts.RemoveAt(rand);
					
				}
			}
			
		} else {

			// New game: the first three calls pick distinct Easy parts, calls four to six distinct
			// Medium parts, and later calls Hard parts. The list is refilled when the count
			// reaches exactly 3 or 6, and Hard picks are not removed.
			if (GameProperties.UsedParts.Count >= mPartsToPickCount * 2) {
				
				if (GameProperties.UsedParts.Count == mPartsToPickCount * 2) {
					mDifficulty = "Hard";
					resetAvailableParts();
				}
				
				int rand = UnityEngine.Random.Range(0, mAvailableParts.Count);
				
				mPartNumber = mAvailableParts[rand];
				
				GameProperties.UsedParts.Add(mAvailableParts[rand]);
				
			} else {
				
				if (GameProperties.UsedParts.Count == mPartsToPickCount) {
					mDifficulty = "Medium";
					resetAvailableParts();
				}
				
				int rand = UnityEngine.Random.Range(0, mAvailableParts.Count);
				
				mPartNumber = mAvailableParts[rand];
				
				GameProperties.UsedParts.Add(mAvailableParts[rand]);
				
				mAvailableParts.RemoveAt(rand);
			}
		}
		
		// The tutorial uses its single line and creates no obstacles or powerups.
		if (Application.loadedLevelName == "TutorialScene") {
			mLine1 = mXmlLeftPointsDictionary["Tutorial"];
			mLine2 = mXmlRightPointsDictionary["Tutorial"];
		}else {
			mLine1 = mXmlLeftPointsDictionary[mDifficulty + mPartNumber.ToString()];
			mLine2 = mXmlRightPointsDictionary[mDifficulty + mPartNumber.ToString()];
			
			Debug.Log(mDifficulty + mPartNumber.ToString());
			
			// mLine1 must already be set here, because drawObject and generatePowerups use its
			// last y for the vertical offset.
			generateObjects(isFirstPart);
			
			if (GameProperties.Level == 7) {
				generatePowerups();
			}
		}
		
		// Closes each line into a polygon by adding an outer edge at x = -40 (left) or 40 (right).
		// For example, left points (-2,0),(-1,100) become (-40,-5),(-2,0),(-1,100),(-40,100).
		Vector3[] line1Extra = new Vector3[mLine1.Length + 2];
		
		Vector3[] line2Extra = new Vector3[mLine2.Length + 2];
		
		// Both arrays are filled in one loop bounded by the left line's length, so the XML must
		// give both lines the same number of points.
		for (int i = 0; i < line1Extra.Length; i++) {
			if (i == 0) {
				line1Extra[i] = new Vector3(-40.0f, -5.0f, 0.0f);
				line2Extra[i] = new Vector3(40.0f, -5.0f, 0.0f);
			} else if (i == line1Extra.Length - 1) {
				line1Extra[i] = new Vector3(-40.0f,
					mLine1[mLine1.Length - 1].y, 0.0f);
				
				line2Extra[i] = new Vector3(40.0f,
					mLine2[mLine2.Length - 1].y, 0.0f);
			} else {
				line1Extra[i] = new Vector3(mLine1[i - 1].x,
					mLine1[i - 1].y, 0.0f);
				
				line2Extra[i] = new Vector3(mLine2[i - 1].x, 
					mLine2[i - 1].y, 0.0f);
			}
		}
			
		// For example, a final left y of 400 puts the back trigger at 100, the front trigger at
		// 300 and the fall trigger at 400.
		if (mPartSwitch) {
			StartCoroutine(drawPolygon(line1Extra, mLeftPlane1, isFirstPart));
			StartCoroutine(drawPolygon(line2Extra, mRightPlane1, isFirstPart));
						
			mBackTrigger1.transform.localPosition =
				new Vector3(0.0f, 
					mLine1[mLine1.Length - 1].y / 4.0f, 0.0f);
			
			mBackTrigger1.SetActive(true);
			
			mFrontTrigger1.transform.localPosition =
				new Vector3(0.0f,
					mLine1[mLine1.Length - 1].y * 3.0f / 4.0f, 0.0f);
			
			mFallTrigger1.transform.localPosition = 
				new Vector3(0.0f,
					mLine1[mLine1.Length - 1].y, 0.0f);
			
			
			//Set start and end planes to place precisely connected to drawn terrain...
			if (Application.loadedLevelName == "TutorialScene") {
				
				// The start plane's bottom is placed from the first point's y, with 9 added to
				// overlap the terrain; the end plane is placed from the last y and the start
				// plane's height. In the tutorial only the start plane is placed.
				mStartPlane1.transform.localPosition = 
					new Vector3(0.0f, 
						mLine1[0].y - (mStartPlane1.renderer.bounds.size.y / 2.0f) + 9.0f,
						-0.01f);
			} else {
				
				mStartPlane1.transform.localPosition = 
					new Vector3(0.0f, 
						mLine1[0].y - (mStartPlane1.renderer.bounds.size.y / 2.0f) + 9.0f,
						-0.01f);
				
				mEndPlane1.transform.localPosition = 
					new Vector3(0.0f, 
						mLine1[mLine1.Length - 1].y + (mStartPlane1.renderer.bounds.size.y / 2.0f),
						-0.01f);
			}
			
		} else {
			StartCoroutine(drawPolygon(line1Extra, mLeftPlane2, isFirstPart));
			StartCoroutine(drawPolygon(line2Extra, mRightPlane2, isFirstPart));

			mBackTrigger2.transform.localPosition =
				new Vector3(0.0f, 
					mLine1[mLine1.Length - 1].y / 4.0f, 0.0f);
			
			mBackTrigger2.SetActive(true);
			
			mFrontTrigger2.transform.localPosition =
				new Vector3(0.0f,
					mLine1[mLine1.Length - 1].y * 3.0f / 4.0f, 0.0f);
			
			mFallTrigger2.transform.localPosition = 
				new Vector3(0.0f,
					mLine1[mLine1.Length - 1].y, 0.0f);
			
			//Set start and end planes to place precisely connected to drawn terrain...
			mStartPlane2.transform.localPosition = 
				new Vector3(0.0f, 
					mLine1[0].y - (mStartPlane2.renderer.bounds.size.y / 2.0f) + 9.0f,
					-0.01f);
			
			mEndPlane2.transform.localPosition = 
				new Vector3(0.0f, 
					mLine1[mLine1.Length - 1].y + (mStartPlane2.renderer.bounds.size.y / 2.0f),
					-0.01f);
		}
		
		Debug.Log("GENERATION ENDED");
	}
	
	/// <summary>
	/// Runs after mPartCounter is increased. At 3, 6 and 9 it turns scaling on and restarts
	/// changeTile; at 4, 7 and 10 it stops changeTile and clears the flag, and the texture changes
	/// at the next changeTexture tick.
	/// </summary>
	private void decideScaling() {
		Debug.Log("Part : " + mPartCounter);
		
		if (mPartCounter == mPartsToPickCount || mPartCounter == mPartsToPickCount * 2 ||
		    mPartCounter == mPartsToPickCount * 3) {
			if (GameProperties.Level != 4) {
				mIsScalingActive = true;
				setTexture(true);
				StopCoroutine("changeTile");	
				StartCoroutine("changeTile");	
			}
		} else if (mPartCounter == mPartsToPickCount + 1 || 
		           mPartCounter == mPartsToPickCount * 2 + 1 ||
		           mPartCounter == mPartsToPickCount * 3 + 1) {
			if (GameProperties.Level != 4) {
				StopCoroutine("changeTile");
				mIsScalingActive = false;
			}
		}
	}
	
	private void generatePowerups() {
		
		// Powerups of the previous part are kept until disableBackPart destroys them.
		foreach (GameObject obj in mCurrentPowerups) {
			mOldPowerups.Add(obj);
		}
		
		mCurrentPowerups.Clear();
		
		//Place Powerups
		//Get randomly from certain dictionary entries...
		Dictionary<string, Vector3> entries = 
			mXmlPowerupObjectsDictionary[mDifficulty + mPartNumber.ToString()];
		
		List<KeyValuePair<string, Vector3>> remaningPowerups = 
			new List<KeyValuePair<string, Vector3>>();
		
		// Single powerups are placed at once; combined entries (keys containing '.') are set aside
		// for random selection.
		foreach (KeyValuePair<string, Vector3> entry in entries) {
			
			//Its a combined powerup, place it to the end of powerups list...
			if (entry.Key.Contains(".")) {
				remaningPowerups.Add(entry);
				continue;
			} else if (entry.Key.Contains("Speedup")) {
				
				GameObject tempSpeedUpObject = 
					(GameObject)Instantiate(mSpeedUpPrefab);
				tempSpeedUpObject.transform.position = entry.Value;
				// The XML position is shifted to this part's place. For example, mPartOffset 2 and
				// a final y of 485 add 2 * 500 = 1000 to y, and mZOffset is added to z.
				tempSpeedUpObject.transform.position += new Vector3(0.0f,
					mPartOffset * 
						(mLine1[mLine1.Length - 1].y + 
								15.0f),
					mZOffset);
				mCurrentPowerups.Add(tempSpeedUpObject);
			} else if (entry.Key.Contains("Speeddown")) {

				GameObject tempSpeedDownObject = 
					(GameObject)Instantiate(mSpeedDownPrefab);
				tempSpeedDownObject.transform.position = entry.Value;
				tempSpeedDownObject.transform.position += new Vector3(0.0f,
					mPartOffset * 
						(mLine1[mLine1.Length - 1].y + 
								15.0f),
					mZOffset);
				
				mCurrentPowerups.Add(tempSpeedDownObject);
			} 
		}
		
		if (remaningPowerups.Count != 0) {

			// Range with int arguments excludes the upper bound, so between 1 and all of the
			// combined entries are placed; each chosen entry is removed so none is placed twice.
			int randomCount = 
				UnityEngine.Random.Range(1, remaningPowerups.Count + 1);
			
			Debug.Log("PowerupCount" + randomCount);
			
			for (int i = 0; i < randomCount; i++) {

				int randomIndex = UnityEngine.Random.Range(0, remaningPowerups.Count);
				string[] powerupArray = 
					remaningPowerups[randomIndex].Key.Split('.');
				
				//It is a reverseControl and ReverseMovement combined power up, get a random one...
				int rand = UnityEngine.Random.Range(0, powerupArray.Length);
						
				// Each placed entry becomes either a reverse-movement or a reverse-control object,
				// chosen by a random index into the split name.
				if (powerupArray[rand].Contains("ReverseMovement")) {
					GameObject tempReverseMovementObject =
						(GameObject)Instantiate(mReverseMovementPrefab);
					
					tempReverseMovementObject.transform.position = remaningPowerups[randomIndex].Value;
					tempReverseMovementObject.transform.position += new Vector3(0.0f,
							mPartOffset * 
						        (mLine1[mLine1.Length - 1].y + 
								15.0f),
							mZOffset);
					
					mCurrentPowerups.Add(tempReverseMovementObject);
				} else if (powerupArray[rand].Contains("ReverseControl")) {
					GameObject tempReverseControlObject =
						(GameObject)Instantiate(mReverseControlPrefab);
					
					tempReverseControlObject.transform.position = remaningPowerups[randomIndex].Value;
					tempReverseControlObject.transform.position += new Vector3(0.0f,
							mPartOffset * 
						        (mLine1[mLine1.Length - 1].y + 
								15.0f),
							mZOffset);
					
					mCurrentPowerups.Add(tempReverseControlObject);
				}
				
				remaningPowerups.RemoveAt(randomIndex);
			}
		}
	}
	
	/// <summary>
	/// GENERATE OBJECTS YOU FOOL!
	/// </summary>
	private void generateObjects(bool isFirstPart = false) {
		
		// Obstacles of the previous part move to the old list for disableBackPart to destroy.
		foreach (GameObject obj in mCurrentObjects) {
			mOldObjects.Add(obj);
		}
		
		mCurrentObjects.Clear();
		
		// mObjectList is set to the list stored in the dictionary, not a copy of it.
		mObjectList = mXmlObjectsDictionary[mDifficulty + mPartNumber.ToString()];
		
		foreach (Vector3[] objectPoints in mObjectList) {
			// Each obstacle is built by its own coroutine, so the obstacles of one part appear
			// independently.
			StartCoroutine(drawObject(objectPoints, isFirstPart));
		}
	}

	//Triangulates the points and filles the polygon, plane is the polygon collider...
	private IEnumerator drawPolygon (Vector3[] line, GameObject plane, bool isFirstPart = false) {
		
		// Triangulate fills indiceList while running as a coroutine; later parts wait 1.5 s plus
		// 0.02 s for every full 50 points before the indices are read (120 points: 1.5 + 2 * 0.02
		// = 1.54 s). The first part does not wait and reads the indices as soon as StartCoroutine
		// returns.
		Mesh tempMesh = new Mesh();
    
		mTriangulator = new Triangulator(line);
		
		List<int> indiceList = new List<int>(); 
		
		StartCoroutine(mTriangulator.Triangulate(indiceList, isFirstPart));
		
		//This is a precautional wait before generation the polygon mesh for next line
		//If the line is longer than, wait more...
		if (!isFirstPart) {
			yield return new WaitForSeconds(1.5f + 
                Mathf.FloorToInt(line.Length / 50) * 0.02f);
		}
		// The UVs are the vertex x and y, so the texture tiles with position instead of stretching
		// over the mesh.
		Vector2[] uvs = new Vector2[line.Length];
		
		for (int i = 0; i < line.Length; i++) {
			uvs[i] = new Vector2(line[i].x, line[i].y);
		}

		tempMesh.vertices = line;
		tempMesh.uv = uvs;
		tempMesh.triangles = indiceList.ToArray();
		tempMesh.name = "tempMesh";
		
		tempMesh.RecalculateNormals();
		tempMesh.RecalculateBounds();
		tempMesh.Optimize();

		// The collider uses the same points as the mesh, including the added outer corners.
		Vector2[] tempVec2 = new Vector2[line.Length];
		
		for (int i = 0; i < tempVec2.Length; i++) {
			tempVec2[i] = new Vector2(line[i].x, line[i].y);
		}
		
		plane.GetComponent<MeshFilter>().mesh = tempMesh;
		plane.GetComponent<PolygonCollider2D>().points = tempVec2;
		plane.GetComponent<PolygonCollider2D>().enabled = true;
		
		// This sets texture 0 on new terrain regardless of the one chosen by setTexture, until the
		// next setTexture call.
		if (Application.loadedLevelName == "GameScene")
			plane.renderer.material.mainTexture = mTextures[0];
			
		Debug.Log("DRAW ENDED");
	}
	
	//Triangulates the points and filles the polygon, plane is the polygon collider...
	private IEnumerator drawObject (Vector3[] line, bool isFirstPart = false) {
		
		// Uses the same triangulation and wait as drawPolygon, but builds the mesh on a new copy
		// of mPlanePrefab.
		Mesh tempMesh = new Mesh();
    
		mTriangulator = new Triangulator(line);
		
		List<int> indiceList = new List<int>(); 
		
		StartCoroutine(mTriangulator.Triangulate(indiceList, isFirstPart));
		
		//This is a precautional wait before generation the polygon mesh for next line
		//If the line is longer than, wait more...
		if (!isFirstPart) {
			yield return new WaitForSeconds(1.5f + 
                Mathf.FloorToInt(line.Length / 50) * 0.02f);
		}
		
		Vector2[] uvs = new Vector2[line.Length];
		
		for (int i = 0; i < line.Length; i++) {
			uvs[i] = new Vector2(line[i].x, line[i].y);
		}

		tempMesh.vertices = line;
		tempMesh.uv = uvs;
		tempMesh.triangles = indiceList.ToArray();
		tempMesh.name = "tempMesh";
		
		tempMesh.RecalculateNormals();
		tempMesh.RecalculateBounds();
		tempMesh.Optimize();

		Vector2[] tempVec2 = new Vector2[line.Length];
		
		for (int i = 0; i < tempVec2.Length; i++) {
			tempVec2[i] = new Vector2(line[i].x, line[i].y);
		}
		
		//Cloning and repositioning the clone depending on operations
		
		GameObject plane = (GameObject)Instantiate(mPlanePrefab);
		
		plane.GetComponent<MeshFilter>().mesh = tempMesh;
		plane.GetComponent<PolygonCollider2D>().points = tempVec2;
		plane.GetComponent<PolygonCollider2D>().enabled = true;
		
		if (Application.loadedLevelName == "GameScene")
			plane.renderer.material.mainTexture = mTextures[0];
		
		// mPartOffset and mLine1 are read after the wait, so they hold whatever values are current
		// when the obstacle is placed.
		plane.transform.position += new Vector3(0.0f,
			mPartOffset * 
				(mLine1[mLine1.Length - 1].y + 
						15.0f),
			mZOffset);
		
		mCurrentObjects.Add(plane);
	}
	
	/// <summary>
	/// Builds 50 random points per side, with y rising by 10 from -5. Left x lies in [-3, 1], and
	/// right x is at least 1.5 further right, up to 3. The last points copy the first x and are
	/// raised by 15, so point 49 goes from y 485 to 500.
	/// </summary>
	private void generatePoints() {
		
		mLine1 = new Vector3[50];
		mLine2 = new Vector3[50];
		
		for (int i = 0; i < mLine1.Length; i++) {
			
			Vector2 vector2 = new Vector2(UnityEngine.Random.Range(-3.0f, 1.0f),
        		-5.0f + i * 10);
		    
			mLine1[i] = vector2;
	
		    vector2 = new Vector2(UnityEngine.Random.Range(mLine1[i].x + 1.5f, 3.0f),
		        -5.0f + i * 10);
		
		    mLine2[i] = vector2;
		}
	
        mLine1[mLine1.Length - 1] = new Vector2(
            mLine1[0].x, mLine1[mLine1.Length - 1].y + 15.0f);
        
        mLine2[mLine2.Length - 1] = new Vector2(
            mLine2[0].x, mLine2[mLine2.Length - 1].y + 15.0f);
	}
	
	private void populateAssetMap () {
		//Create random size arrays for each xml...
		
		//Level easy contains Easy1...n, Medium1...n
		//Level medium contains Medium1...n, Hard 1...n
		//Level hard contains only Hard1...n
		
		//Load first part to currently occupied mLine
		
		//FOR EASY XMLS
		for (int i = 1; i <= mTotalPartsCount; i++) {
			
			// Original or Mirror is chosen once per part at load time, so a part keeps its
			// orientation for the whole scene.
			int mirror = UnityEngine.Random.Range(0, 2);
			XmlDocument tempDoc = new XmlDocument();
			
			if (mirror == 0) {
				tempDoc.LoadXml(
					((TextAsset)(Resources.Load(XmlRootPath + "/Easy/Original/MainPlanes" + i.ToString()))).text);
			} else {
				tempDoc.LoadXml(
					((TextAsset)(Resources.Load(XmlRootPath + "/Easy/Mirror/MainPlanes" + i.ToString()))).text);
			}
			
			// Right and left points, obstacles and powerups of one file all share the key "Easy" +
			// i.
			mXmlRightPointsDictionary["Easy" + i.ToString()] = 
				readXml("RootPoints/RightLinePoints/Point", tempDoc);
			
			mXmlLeftPointsDictionary["Easy" + i.ToString()] = 
				readXml("RootPoints/LeftLinePoints/Point", tempDoc);
			
			mXmlObjectsDictionary["Easy" + i.ToString()] = readXmlObjects(tempDoc);
			mXmlPowerupObjectsDictionary["Easy" + i.ToString()] = 
				readXmlPowerupObjects(tempDoc);
		}
		
		//FOR MEDIUM XMLS
		for (int i = 1; i <= mTotalPartsCount; i++) {
			int mirror = UnityEngine.Random.Range(0, 2);
			XmlDocument tempDoc = new XmlDocument();
			
			if (mirror == 0) {
				tempDoc.LoadXml(
					((TextAsset)(Resources.Load(XmlRootPath + "/Medium/Original/MainPlanes" + i.ToString()))).text);
			} else {
				tempDoc.LoadXml(
					((TextAsset)(Resources.Load(XmlRootPath + "/Medium/Mirror/MainPlanes" + i.ToString()))).text);
			}
			
			mXmlRightPointsDictionary["Medium" + i.ToString()] = 
				readXml("RootPoints/RightLinePoints/Point", tempDoc);
			
			mXmlLeftPointsDictionary["Medium" + i.ToString()] = 
				readXml("RootPoints/LeftLinePoints/Point", tempDoc);
			
			mXmlObjectsDictionary["Medium" + i.ToString()] = readXmlObjects(tempDoc);
			mXmlPowerupObjectsDictionary["Medium" + i.ToString()] = 
				readXmlPowerupObjects(tempDoc);
		}
		
		//FOR HARD XMLS
		for (int i = 1; i <= mTotalPartsCount; i++) {
			
			int mirror = UnityEngine.Random.Range(0, 2);
			XmlDocument tempDoc = new XmlDocument();
			
			if (mirror == 0) {
				tempDoc.LoadXml(
				((TextAsset)(Resources.Load(XmlRootPath + "/Hard/Original/MainPlanes" + i.ToString()))).text);	
			} else {
				tempDoc.LoadXml(
				((TextAsset)(Resources.Load(XmlRootPath + "/Hard/Mirror/MainPlanes" + i.ToString()))).text);
			}
			
			mXmlRightPointsDictionary["Hard" + i.ToString()] = 
				readXml("RootPoints/RightLinePoints/Point", tempDoc);
			
			mXmlLeftPointsDictionary["Hard" + i.ToString()] = 
				readXml("RootPoints/LeftLinePoints/Point", tempDoc);
			
			mXmlObjectsDictionary["Hard" + i.ToString()] = readXmlObjects(tempDoc);
			mXmlPowerupObjectsDictionary["Hard" + i.ToString()] = 
				readXmlPowerupObjects(tempDoc);
		}
			
		//FOR TUTORIAL XML
		XmlDocument tutorialDoc = new XmlDocument();
		// Only the left and right lines are read for the tutorial.
		tutorialDoc.LoadXml(
			((TextAsset)(Resources.Load(TutorialXmlRootPath + "/Tutorial"))).text);
	
		mXmlRightPointsDictionary["Tutorial"] = 
			readXml("RootPoints/RightLinePoints/Point", tutorialDoc);
		
		mXmlLeftPointsDictionary["Tutorial"] = 
			readXml("RootPoints/LeftLinePoints/Point", tutorialDoc);
	}
	
	/// <summary>
	/// Keys are the powerup name plus the 1-based index of its Object node; when an Object has
	/// several Point children, each one writes the same key, so the last Point gives the position.
	/// </summary>
	private Dictionary<string, Vector3> readXmlPowerupObjects(XmlDocument xmlDoc) {
		
		Dictionary<string, Vector3> objects = new Dictionary<string, Vector3>();
		
		for (int j = 0; j < mPowerupNames.Length; j++) {
			
			int index = 1;
			
			foreach (XmlElement element in xmlDoc.SelectNodes
				("RootPoints/Powerups/" + mPowerupNames[j] + "/Object")) {
				
				foreach (XmlElement element2 in element.SelectNodes("Point")) {
					
					// The point attribute is "x,y,z", parsed with the invariant culture, so '.' is
					// the decimal separator whatever the device locale.
					string[] pointStrings = element2.GetAttribute("point").Split(','); 
					
					float x = (float) System.Convert.ToDouble (pointStrings[0], CultureInfo.InvariantCulture);
					float y = (float) System.Convert.ToDouble (pointStrings[1], CultureInfo.InvariantCulture);
					float z = (float) System.Convert.ToDouble (pointStrings[2], CultureInfo.InvariantCulture);
					
					objects[mPowerupNames[j] + index.ToString()] = new Vector3(x, y, z);
				}
				
				index++;
			}
		}
		
		return objects;
	}
	
	//Reads objects from an xml and records to a list of vector3 arrays...
	private List<Vector3[]> readXmlObjects(XmlDocument xmlDoc) {
		// Each Object node becomes one array of its Point values in document order, one polygon
		// per obstacle.
		List<Vector3[]> objectStore = new List<Vector3[]>();
		
		mObjectList.Clear();
		
		//Reads all objects...
		foreach (XmlElement element in xmlDoc.SelectNodes("RootPoints/Objects/Object")) {
			
			//Reads points of each object...
			List<Vector3> tempPointList = new List<Vector3>();
			
			foreach (XmlElement element2 in element.SelectNodes("Point")) {

				string[] pointStrings = element2.GetAttribute("point").Split(','); 
				
				float x = (float) System.Convert.ToDouble (pointStrings[0], CultureInfo.InvariantCulture);
				float y = (float) System.Convert.ToDouble (pointStrings[1], CultureInfo.InvariantCulture);
				float z = (float) System.Convert.ToDouble (pointStrings[2], CultureInfo.InvariantCulture);
				
				//Add points to a temp list to add to the obj list
				tempPointList.Add(new Vector3(x, y, z));
			}
			
			//Convert temp list to array and add to the object list array...
			objectStore.Add(tempPointList.ToArray());
		}
		
		return objectStore;
	}
	
	//Records the points read from an xml file to an indice
	//according to the filename...
	private Vector3[] readXml (string nodeString, XmlDocument xmlDoc) {
		//Read all nodes from a certain XML...
		
		List<Vector3> points = new List<Vector3>();
		
		// Matching elements are read in document order; when nothing matches, an empty array is
		// returned.
		foreach(XmlElement element in xmlDoc.SelectNodes(nodeString)) {
			
			string[] pointStrings = element.GetAttribute("point").Split(',');
			
			float x = (float) System.Convert.ToDouble (pointStrings[0], CultureInfo.InvariantCulture);
			float y = (float) System.Convert.ToDouble (pointStrings[1], CultureInfo.InvariantCulture);
			float z = (float) System.Convert.ToDouble (pointStrings[2], CultureInfo.InvariantCulture);
			
			points.Add(new Vector3(x, y, z));
		}
		
		return points.ToArray();
	}
	
	//Called by trigger functions...
	public void prepareFrontPart() {
		Debug.Log("PREPARE");
		// mPartOffset and mZOffset are increased before generateLevel so that obstacles and
		// powerups of the new part use the new offset. The half that is built and moved is the one
		// mPartSwitch selects at this moment, and only disableBackPart changes that.
		mPartOffset++;
		mZOffset += 150.0f;
		generateLevel();
		
		// generateLevel builds pair 1 when mPartSwitch is true, so part 1 is the root moved in
		// that case. For example, offset 1 and a final y of 485 place it at y 500, z 150.
		if (!mPartSwitch) {
			mTerrainPart2.transform.position = new Vector3(0.0f,
				mPartOffset * 
					(mLine1[mLine1.Length - 1].y + 15.0f),
				mZOffset);
		} else {
			mTerrainPart1.transform.position = new Vector3(0.0f,
				mPartOffset * 
					(mLine1[mLine1.Length - 1].y + 15.0f),
				mZOffset);
		}
		
	}

	//Called by front trigger...
	public void enableFrontPart() {
		Debug.Log("ENABLE");
		// The counter is increased before decideScaling, which compares it with 3, 6 and 9 and
		// with 4, 7 and 10.
		mPartCounter++;
		decideScaling();
		
		if (!mPartSwitch) {
			mTerrainPart2.SetActive(true);
		} else {
			mTerrainPart1.SetActive(true);
		}
	}

	//Called by fall trigger...
	public void disableBackPart() {
		Debug.Log("DISABLE");
		// The half that is not selected is turned off, and the flag is flipped so the next
		// prepareFrontPart builds into that freed half.
		if (mPartSwitch) {
			mTerrainPart2.SetActive(false);
			mPartSwitch = false;
		}
		else {
			mTerrainPart1.SetActive(false);
			mPartSwitch = true;
		}
		
		// Objects and powerups from the part before the newest are destroyed here; the newest
		// part's objects are still in the current lists.
		foreach (GameObject obj in mOldObjects) {
			Destroy(obj);
		}
		
		mOldObjects.Clear();
		
		foreach (GameObject obj in mOldPowerups) {
			Destroy(obj);
		}
		
		mOldPowerups.Clear();
	}
}
