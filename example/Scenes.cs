// The host's part of the game: builds each scene's objects in code, with every field that its scripts
// read, the way the scene file would (blank placeholder textures, sprites and sounds), and plays the
// player's touches and the physics messages that the engine stand-in does not simulate.
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Open resets the two shared holders below, so each Build method calls it before any Prefab, Sound
/// or BuildTerrain call. Drag, Touch, Rub, Crash and Click act on whatever scene was built last,
/// and they find objects by name or tag through Nearest.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Inactive root under which Prefab and BuildTerrain park prefabs, so the prefabs themselves
	/// never count as active in the hierarchy.
	/// </summary>
	static GameObject mPrefabs;
	/// <summary>
	/// One object that carries every AudioSource: each Sound call adds another component to it.
	/// </summary>
	static GameObject mSounds;

	/// <summary>
	/// Only the warning container starts active. The logo and name containers start inactive, and
	/// each container's tween reports its end to the matching intro handler.
	/// </summary>
	public static IntroSceneScript BuildIntroScene() {
		Open("IntroScene", 1);
		IntroSceneScript intro = new GameObject("IntroScene").AddComponent<IntroSceneScript>();
		intro.mWarningContainer = Container("WarningContainer", true, intro.onWarningTweensEnded);
		Label("WarningLabel", intro.mWarningContainer, "Warning", true);
		intro.mWarningButton = Label("WarningButton", intro.mWarningContainer, "OK", false).gameObject;
		intro.mLogoContainer = Container("LogoContainer", false, intro.onLogoTweensEnded);
		intro.mNameContainer = Container("NameContainer", false, intro.onNameTweensEnded);
		Label("NameLabel", intro.mNameContainer, "Elvomex", true);
		// The texture arrays are made before the UITextures, which show frame 0 of each:
		// Animation0, LeftEye0 and RightEye0.
		intro.mAnimationTexturesArray = Textures("Animation", 4);
		intro.mLeftEyeTexturesArray = Textures("LeftEye", 4);
		intro.mRightEyeTexturesArray = Textures("RightEye", 4);
		intro.mAnimationTexture = UITexture("AnimationTexture", intro.mLogoContainer, intro.mAnimationTexturesArray[0]);
		intro.mLeftEyeTexture = UITexture("LeftEyeTexture", intro.mLogoContainer, intro.mLeftEyeTexturesArray[0]);
		intro.mRightEyeTexture = UITexture("RightEyeTexture", intro.mLogoContainer, intro.mRightEyeTexturesArray[0]);
		return intro;
	}

	/// <summary>
	/// Order matters here. Open clears and resets the holders, BuildTerrain needs the generator,
	/// and PlayerScript is added only after Player has made the rub children that the loop below
	/// looks up.
	/// </summary>
	public static GameSceneScript BuildGameScene(int level) {
		Open("GameScene", level);
		GameObject main = new GameObject("MainObject");
		GameSceneScript game = main.AddComponent<GameSceneScript>();
		LevelGenerator generator = main.AddComponent<LevelGenerator>();
		game.mMainCamera = BuildTerrain(generator);
		game.mCameraShakeScript = game.mMainCamera.gameObject.AddComponent<CameraShake>();
		// Disabled so that no shake runs at start. CameraShake takes its rest position each time
		// it is enabled, so enabling it later starts a fresh shake from wherever the camera is
		// then.
		game.mCameraShakeScript.enabled = false;
		game.finger = Finger(main);
		// Finger made this child by name, and Find looks only at direct children.
		game.mDragCollider = game.finger.transform.Find("DragCollider").gameObject;
		// The first player is shown and has rub colliders; the second is hidden, with its collider
		// off and no rubs.
		game.Player = Player(main, true, true);
		game.mPlayerSprite = game.Player.GetComponent<SpriteRenderer>().sprite;
		game.mReverseControlSprite = new Sprite { name = "FaReverseControl" };
		game.mReverseMovementSprite = new Sprite { name = "FaReverseMovement" };
		// Alpha tween from 1 to 0.3, left disabled until the scripts start it.
		game.mPlayerTween = game.Player.AddComponent<TweenAlpha>();
		game.mPlayerTween.from = 1f;
		game.mPlayerTween.to = 0.3f;
		game.mPlayerTween.enabled = false;
		game.m2ndPlayer = Player(main, false, false);
		// Renamed so that only the first player answers to Player in Nearest. Touch, Crash, View
		// and Nearest itself rely on that lookup.
		game.m2ndPlayer.name = "Player1";
		game.mPlayerScript = game.Player.AddComponent<PlayerScript>();
		game.m2ndPlayerScript = game.m2ndPlayer.AddComponent<PlayerScript>();
		GameEndedScript gameEnded = GameEnded();
		gameEnded.mGameSceneScript = game;
		GameObject fakeObject = new GameObject("FakeObjectForGameEnded");
		GameObject pauseButton = new GameObject("PauseButton");
		GameObject leftDeathAnimation = DeathAnimation("LeftDeathAnimation");
		GameObject rightDeathAnimation = DeathAnimation("RightDeathAnimation");
		game.mRubSound = Sound();
		AudioSource deathSound = Sound();
		AudioSource pickupSound = Sound();
		// Both player scripts share one generator, fake object, pair of death animations,
		// game-ended script, pause button and set of sounds, including this scene's rub sound.
		foreach (PlayerScript player in new[] { game.mPlayerScript, game.m2ndPlayerScript }) {
			player.mLevelGeneratorScript = generator;
			player.mGameSceneScript = game;
			player.mFakeObjectForGameEnded = fakeObject;
			player.mLeftDeathAnimation = leftDeathAnimation;
			player.mRightDeathAnimation = rightDeathAnimation;
			player.mGameEndedScript = gameEnded;
			player.mDeathSound = deathSound;
			player.mRubSound = game.mRubSound;
			player.mPickupSound = pickupSound;
			player.mPauseButton = pauseButton;
		}
		// Only the first player has rub children, so only its RubParticles are wired to the game.
		foreach (string rub in new[] { "LeftRub", "RightRub" }) {
			game.Player.transform.Find(rub).GetComponent<RubParticle>().mGameSceneScript = game;
		}
		// A null parent leaves these labels at the root.
		game.mDistanceText = Label("DistanceLabel", null, "0", true);
		game.mExtraScoreLabel = Label("ExtraScoreLabel", null, "", false).gameObject;
		// The three particles wait inactive until the scripts turn them on.
		game.yellowParticle = Inactive("YellowParticle");
		game.blueParticle = Inactive("BlueParticle");
		game.greenParticle = Inactive("GreenParticle");
		// The fire prefab keeps the Untagged tag, unlike the four pick-up prefabs that
		// BuildTerrain makes.
		game.mFirePrefab = Prefab("Fire", "Untagged");
		game.mFallHitSound = Sound();
		game.mFallStartSound = Sound();
		game.mSlowDownSound = Sound();
		game.mSpeedUpSound = Sound();
		game.mBackwardsSound = Sound();
		game.mVibrateSound = Sound();
		game.mQuakeSound = Sound();
		game.mEMMusic = Sound();
		game.mHIMusic = Sound();
		game.mPMusic = Sound();
		game.mCMusic = Sound();
		return game;
	}

	/// <summary>
	/// Same terrain as GameScene, plus six untagged tutorial triggers spaced 14 apart up
	/// TerrainPart1, at local y 10, 24, 38, 52, 66 and 80.
	/// </summary>
	public static TutorialSceneScript BuildTutorialScene() {
		Open("TutorialScene", 1);
		GameObject main = new GameObject("MainObject");
		TutorialSceneScript tutorial = main.AddComponent<TutorialSceneScript>();
		LevelGenerator generator = main.AddComponent<LevelGenerator>();
		TutorialState state = main.AddComponent<TutorialState>();
		BuildTerrain(generator);
		string[] triggers = { "First", "Second", "Third", "Fourth", "Fifth", "Sixth" };
		for (int i = 0; i < triggers.Length; i++) {
			Trigger(triggers[i] + "TutorialTrigger", "Untagged", generator.mTerrainPart1, 10f + 14f * i);
		}
		tutorial.finger = Finger(main);
		// The finger starts hidden and its DragCollider inactive, so Drag finds nothing and does
		// nothing until the tutorial turns them on.
		tutorial.finger.renderer.enabled = false;
		tutorial.finger.transform.Find("DragCollider").gameObject.SetActive(false);
		// Built hidden, with renderer and collider off, but with rubs; its collider is then turned
		// back on while the sprite stays hidden.
		tutorial.Player = Player(main, false, true);
		tutorial.Player.collider2D.enabled = true;
		tutorial.mDistanceText = Label("DistanceLabel", null, "0", true);
		tutorial.mRubSound = Sound();
		TutorialPlayerScript player = tutorial.Player.AddComponent<TutorialPlayerScript>();
		state.mTutorialPlayerScript = player;
		player.mCurrentTutorialState = state;
		player.mTutorialSceneScript = tutorial;
		player.Finger = tutorial.finger;
		player.mGameEndedScript = GameEnded();
		player.mPlayerTween = tutorial.Player.AddComponent<TweenPosition>();
		player.mPlayerTween.enabled = false;
		// The finger's tween lives on a child with its own sprite; the alpha tween fades to 0, and
		// the child starts inactive.
		player.mFingerTween = Child("FingerTween", tutorial.finger);
		player.mFingerTween.AddComponent<SpriteRenderer>();
		player.mFingerPositionTween = player.mFingerTween.AddComponent<TweenPosition>();
		player.mFingerAlphaTween = player.mFingerTween.AddComponent<TweenAlpha>();
		player.mFingerAlphaTween.to = 0f;
		player.mFingerTween.SetActive(false);
		player.mCountdownLabel = Label("CountdownLabel", null, "", false).gameObject;
		player.mRubMultiplierLabel = Label("RubMultiplierLabel", null, "x2", false).gameObject;
		// Unlike GameScene, the tutorial gets its own fake object, death animations, death sound
		// and pause button.
		player.mFakeObjectForGameEnded = new GameObject("FakeObjectForGameEnded");
		player.mLeftDeathAnimation = DeathAnimation("LeftDeathAnimation");
		player.mRightDeathAnimation = DeathAnimation("RightDeathAnimation");
		player.mDeathSound = Sound();
		player.mRubSound = tutorial.mRubSound;
		player.mPauseButton = new GameObject("PauseButton");
		player.KaLabel = Label("KaLabel", null, "Ka", false).gameObject;
		player.FaLabel = Label("FaLabel", null, "Fa", false).gameObject;
		player.WarningLabel = Label("WarningLabel", null, "", false).gameObject;
		player.Warning1Label = Label("Warning1Label", null, "Tutorial", true).gameObject;
		foreach (string rub in new[] { "LeftRub", "RightRub" }) {
			tutorial.Player.transform.Find(rub).GetComponent<RubParticle>().mTutorialSceneScript = tutorial;
		}
		return tutorial;
	}

	// The terrain that LevelGenerator fills: two parts with their planes and triggers, prefabs and textures
	static Camera BuildTerrain(LevelGenerator generator) {
		// The camera is a child of the generator's object, set back 10 on z.
		Camera camera = new GameObject("MainCamera").AddComponent<Camera>();
		camera.transform.parent = generator.transform;
		camera.transform.localPosition = new Vector3(0f, 0f, -10f);
		generator.mMainCamera = camera;
		generator.mTerrainPart1 = new GameObject("TerrainPart1");
		generator.mTerrainPart2 = new GameObject("TerrainPart2");
		// Both terrain parts get children with the same names, so the LeftPlane that Rub finds is
		// the nearest one among the active parts.
		generator.mLeftPlane1 = Plane("LeftPlane", generator.mTerrainPart1);
		generator.mRightPlane1 = Plane("RightPlane", generator.mTerrainPart1);
		generator.mLeftPlane2 = Plane("LeftPlane", generator.mTerrainPart2);
		generator.mRightPlane2 = Plane("RightPlane", generator.mTerrainPart2);
		generator.mStartPlane1 = Quad("StartPlane", generator.mTerrainPart1);
		generator.mStartPlane2 = Quad("StartPlane", generator.mTerrainPart2);
		generator.mEndPlane1 = Child("EndPlane", generator.mTerrainPart1);
		generator.mEndPlane2 = Child("EndPlane", generator.mTerrainPart2);
		generator.mEndPlane1Part1 = Quad("EndPlanePart1", generator.mEndPlane1);
		generator.mEndPlane1Part2 = Quad("EndPlanePart2", generator.mEndPlane1);
		generator.mEndPlane2Part1 = Quad("EndPlanePart1", generator.mEndPlane2);
		generator.mEndPlane2Part2 = Quad("EndPlanePart2", generator.mEndPlane2);
		// Front and back triggers share the SwitchTrigger tag and sit at their part's origin, as
		// the fall trigger does.
		generator.mFrontTrigger1 = Trigger("FrontTrigger", "SwitchTrigger", generator.mTerrainPart1, 0f);
		generator.mFrontTrigger2 = Trigger("FrontTrigger", "SwitchTrigger", generator.mTerrainPart2, 0f);
		generator.mBackTrigger1 = Trigger("BackTrigger", "SwitchTrigger", generator.mTerrainPart1, 0f);
		generator.mBackTrigger2 = Trigger("BackTrigger", "SwitchTrigger", generator.mTerrainPart2, 0f);
		generator.mFallTrigger1 = Trigger("FallTrigger", "FallTrigger", generator.mTerrainPart1, 0f);
		generator.mFallTrigger2 = Trigger("FallTrigger", "FallTrigger", generator.mTerrainPart2, 0f);
		// Only part 1 starts active. Part 2 and all it holds are skipped by Nearest, View and
		// FindObjectsOfType until it is activated.
		generator.mTerrainPart2.SetActive(false);
		// The obstacle prefab is a Plane under mPrefabs, so its copies carry the Obstacle tag and
		// a disabled PolygonCollider2D.
		generator.mPlanePrefab = Plane("Obstacle", mPrefabs);
		generator.mSpeedUpPrefab = Prefab("SpeedUp", "SpeedUpTrigger");
		generator.mSpeedDownPrefab = Prefab("SpeedDown", "SpeedDownTrigger");
		generator.mReverseControlPrefab = Prefab("ReverseControl", "ReverseControlTrigger");
		generator.mReverseMovementPrefab = Prefab("ReverseMovement", "ReverseMovementTrigger");
		// 25 textures each, named Texture0 to Texture24 and ScalableTexture0 to ScalableTexture24.
		generator.mTextures = Textures("Texture", 25);
		generator.mScalableTextures = Textures("ScalableTexture", 25);
		return camera;
	}

	// Loads the scene as the menu would: the level it picked and sound on
	static void Open(string scene, int level) {
		// Each Build method calls this first, and Click calls it again through BuildGameScene. It
		// sets the level and the sound flag that the scripts read, then makes fresh mPrefabs and
		// mSounds holders for the new scene.
		Engine.Clear();
		Application.LoadLevel(scene);
		GameProperties.Level = level;
		PlayerPrefs.SetInt("SoundEnabled", 1);
		mPrefabs = Inactive("Prefabs");
		mSounds = new GameObject("Sounds");
	}

	static GameObject Child(string name, GameObject parent) {
		GameObject gameObject = new GameObject(name);
		// With a null parent the object stays at the root.
		if (parent != null)
			gameObject.transform.parent = parent.transform;
		return gameObject;
	}

	static GameObject Inactive(string name) {
		GameObject gameObject = new GameObject(name);
		gameObject.SetActive(false);
		return gameObject;
	}

	// Prefabs are assets, not scene objects: they wait under an inactive object, and their copies are active
	static GameObject Prefab(string name, string tag) {
		GameObject prefab = Child(name, mPrefabs);
		// The tag names the pick-up kind, such as SpeedUpTrigger, and the collider is marked as a
		// trigger.
		prefab.tag = tag;
		prefab.AddComponent<SpriteRenderer>();
		prefab.AddComponent<Collider2D>().isTrigger = true;
		return prefab;
	}

	static GameObject Plane(string name, GameObject parent) {
		GameObject plane = Child(name, parent);
		plane.tag = "Obstacle";
		plane.AddComponent<MeshFilter>();
		plane.AddComponent<MeshRenderer>();
		// The collider starts disabled, and the mesh filter starts with no mesh.
		plane.AddComponent<PolygonCollider2D>().enabled = false;
		return plane;
	}

	static GameObject Quad(string name, GameObject parent) {
		GameObject quad = Child(name, parent);
		quad.AddComponent<MeshRenderer>();
		// Scaled 20 by 20 on x and y, which the stub renderer reports as 20-by-20 bounds.
		quad.transform.localScale = new Vector3(20f, 20f, 1f);
		return quad;
	}

	static GameObject Trigger(string name, string tag, GameObject parent, float y) {
		GameObject trigger = Child(name, parent);
		trigger.tag = tag;
		// y is local to the parent, so a trigger at 24 sits 24 above its terrain part.
		trigger.transform.localPosition = new Vector3(0f, y, 0f);
		trigger.AddComponent<Collider2D>().isTrigger = true;
		return trigger;
	}

	/// <summary>
	/// The tween runs from (0, -0.5, 0) over 1.5 seconds, and its end is wired to the given
	/// handler. The active flag is set only after the tween is attached.
	/// </summary>
	static GameObject Container(string name, bool active, System.Action onTweensEnded) {
		GameObject container = new GameObject(name);
		TweenPosition tween = container.AddComponent<TweenPosition>();
		tween.from = new Vector3(0f, -0.5f, 0f);
		tween.duration = 1.5f;
		tween.AddOnFinished(onTweensEnded);
		container.SetActive(active);
		return container;
	}

	static UILabel Label(string name, GameObject parent, string text, bool active) {
		// A null parent makes a root label.
		UILabel label = Child(name, parent).AddComponent<UILabel>();
		label.text = text;
		label.fontSize = 44;
		// View lists only active labels, so inactive ones stay out of it.
		label.gameObject.SetActive(active);
		return label;
	}

	static UITexture UITexture(string name, GameObject parent, Texture texture) {
		UITexture uiTexture = Child(name, parent).AddComponent<UITexture>();
		uiTexture.mainTexture = texture;
		return uiTexture;
	}

	static Texture[] Textures(string name, int count) {
		// One texture per index, with the index appended: Textures("LeftEye", 4) gives LeftEye0 to
		// LeftEye3.
		return Enumerable.Range(0, count).Select(i => new Texture { name = name + i }).ToArray();
	}

	static AudioSource Sound() {
		return mSounds.AddComponent<AudioSource>();
	}

	static GameObject Finger(GameObject main) {
		GameObject finger = Child("Finger", main);
		// Placed at local (0, -3.6, -1) under the main object, below the player at (0, -1, 0).
		finger.transform.localPosition = new Vector3(0f, -3.6f, -1f);
		finger.AddComponent<SpriteRenderer>();
		Child("DragCollider", finger).AddComponent<Collider2D>();
		return finger;
	}

	// Fa with a sprite and a collider, shown or hidden, and with rubs its two rub colliders and their particles
	static GameObject Player(GameObject main, bool shown, bool rubs) {
		GameObject player = Child("Player", main);
		player.transform.localPosition = new Vector3(0f, -1f, 0f);
		player.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Fa" };
		// renderer gives the first Renderer, here the SpriteRenderer just added; shown switches
		// both it and the collider.
		player.renderer.enabled = shown;
		player.AddComponent<Collider2D>().enabled = shown;
		if (rubs) {
			foreach (string side in new[] { "Left", "Right" }) {
				GameObject rub = Child(side + "Rub", player);
				rub.AddComponent<Collider2D>().isTrigger = true;
				// Each rub side gets a RubParticle whose particle system is a child that starts
				// inactive.
				rub.AddComponent<RubParticle>().mParticleSystem = Child("RubParticleSystem", rub);
				rub.GetComponent<RubParticle>().mParticleSystem.SetActive(false);
			}
		}
		return player;
	}

	static GameObject DeathAnimation(string name) {
		// Death animations are root objects that start inactive.
		GameObject animation = new GameObject(name);
		animation.AddComponent<SpriteRenderer>();
		animation.SetActive(false);
		return animation;
	}

	static GameEndedScript GameEnded() {
		// mGameSceneScript stays null here. BuildGameScene sets it and BuildTutorialScene does
		// not, and Click and EnableGameEnded tell the two scenes apart by it.
		GameEndedScript gameEnded = new GameObject("GameEnded").AddComponent<GameEndedScript>();
		gameEnded.mGameEndedPanel = Child("GameEndedPanel", gameEnded.gameObject);
		gameEnded.mScoreLabel = Label("ScoreLabel", gameEnded.mGameEndedPanel, "", true);
		// The score label is active itself but hidden while the panel is inactive.
		gameEnded.mGameEndedPanel.SetActive(false);
		return gameEnded;
	}

	// Finger 0 drags at that world point, on the DragCollider while it is active
	public static void Drag(float x, float y) {
		// Nearest sees only active objects, so with the DragCollider inactive this finds nothing
		// and the drag is dropped. The position sent is the world point given.
		GameObject dragCollider = Nearest("DragCollider");
		if (dragCollider != null)
			EasyTouch.RaiseDrag(new Gesture { fingerIndex = 0, pickObject = dragCollider, position = new Vector2(x, y) });
	}

	// The player enters the trigger with that name or tag; a pick-up that the scene lacks is made at the player
	public static void Touch(string nameOrTag) {
		// Matches by name or tag. For example, "touch SpeedUpTrigger" in a scene with no such
		// trigger active makes a root object tagged SpeedUpTrigger at the player.
		GameObject player = Nearest("Player");
		GameObject trigger = Nearest(nameOrTag);
		if (trigger == null) {
			trigger = new GameObject(nameOrTag);
			trigger.tag = nameOrTag;
			trigger.transform.position = player.transform.position;
			trigger.AddComponent<Collider2D>().isTrigger = true;
		}
		// Calls OnTriggerEnter2D on every behaviour of the player object, passing the trigger's
		// collider.
		player.SendMessage("OnTriggerEnter2D", trigger.collider2D);
	}

	// The player's rub collider enters or leaves the left wall
	public static void Rub(bool enter) {
		// Only the left side is played, using the active LeftRub and LeftPlane nearest the player.
		Nearest("LeftRub").SendMessage(enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", Nearest("LeftPlane").collider2D);
	}

	// The player hits a wall at contact x
	public static void Crash(float x) {
		GameObject player = Nearest("Player");
		// Obstacle matches the walls' tag. The contact point is (x, the player's y), and the same
		// collision is sent as enter and then as stay.
		Collision2D collision = new Collision2D(Nearest("Obstacle"), new Vector2(x, player.transform.position.y));
		player.SendMessage("OnCollisionEnter2D", collision);
		player.SendMessage("OnCollisionStay2D", collision);
	}

	// The button shown is clicked: the intro's warning button, or the restart on GameScene's game-ended panel,
	// after which GameScene is built again at the same level, as Unity loads the scene that LoadLevel names
	public static void Click() {
		// Only an intro whose warning button is active takes the click.
		foreach (IntroSceneScript intro in Object.FindObjectsOfType<IntroSceneScript>()) {
			if (intro.mWarningButton.activeInHierarchy)
				intro.onWarningButtonClicked();
		}
		foreach (GameEndedScript gameEnded in Object.FindObjectsOfType<GameEndedScript>()) {
			// Only GameScene's panel has a game scene script, so the tutorial's panel ignores
			// clicks. After the restart the scene is rebuilt at GameProperties.Level, which Open
			// sets again.
			if (gameEnded.mGameSceneScript != null && gameEnded.mGameEndedPanel.activeInHierarchy) {
				gameEnded.onRestartButtonClicked();
				BuildGameScene(GameProperties.Level);
			}
		}
	}

	// What a player would see: the loaded level, the player's x, the active labels and textures
	public static string View() {
		// A player at x 1.234 shows as "player x 1.23"; labels and textures are listed only when
		// active.
		StringBuilder view = new StringBuilder("level " + Application.loadedLevelName);
		GameObject player = Nearest("Player");
		if (player != null)
			view.Append(", player x " + player.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture));
		foreach (UILabel label in Object.FindObjectsOfType<UILabel>()) {
			view.Append("\n  " + label.gameObject.name + ": " + label.text);
		}
		foreach (UITexture texture in Object.FindObjectsOfType<UITexture>()) {
			// mainTexture is printed through the stub ToString, which gives its name.
			view.Append("\n  " + texture.gameObject.name + ": " + texture.mainTexture);
		}
		return view.ToString();
	}

	// The active object with that name or tag nearest to the player
	static GameObject Nearest(string nameOrTag) {
		// Every active object, found through its transform, whose name or tag equals the word.
		GameObject[] found = Object.FindObjectsOfType<Transform>().Select(transform => transform.gameObject)
			.Where(gameObject => gameObject.name == nameOrTag || gameObject.tag == nameOrTag).ToArray();
		// With one match or none, no distance is needed. With more, the player is looked up, and
		// that lookup itself needs just one object to match Player.
		GameObject player = found.Length > 1 ? Nearest("Player") : null;
		// If no player is active, the first match is kept.
		return player == null ? found.FirstOrDefault() : found.OrderBy(gameObject => Distance(gameObject, player)).First();
	}

	/// <summary>
	/// Squared distance, which is enough for ordering: an offset of (3, 4, 0) gives 25.
	/// </summary>
	static float Distance(GameObject a, GameObject b) {
		Vector3 offset = a.transform.position - b.transform.position;
		return offset.x * offset.x + offset.y * offset.y + offset.z * offset.z;
	}
}
