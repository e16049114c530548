using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : PlayTests {

	[Fact]
	public void EachLevelSetsItsSpeedsMultipliersRubBonusMusicAndUnlockScoresAndStartsAfterOneSecond() {
		// level: speed, max speed, speed multiplier, score multiplier, rub bonus
		float[][] levels = {
			new[] { 5f, 10f, 1.003f, 1f, 20f }, new[] { 9f, 14f, 1.003f, 1.3f, 30f },
			new[] { 13f, 19f, 1.0001f, 1.6f, 40f }, new[] { 20f, 25f, 1.003f, 2f, 50f },
			new[] { 5f, 10f, 1.003f, 1f, 20f }, new[] { 13f, 19f, 1.0001f, 1.6f, 40f },
			new[] { 9f, 14f, 1.003f, 1.3f, 30f }, new[] { 13f, 19f, 1.0001f, 1.6f, 40f }
		};
		for (int level = 1; level <= 8; level++) {
			float[] expected = levels[level - 1];
			GameSceneScript game = Scenes.BuildGameScene(level);
			Engine.Run(0.9f);
			Assert.Equal(0f, game.transform.position.y);
			Engine.Run(1.1f);
			Assert.InRange(game.mDistance, 0.95f * expected[0] * expected[3], expected[0] * expected[3]);
			Assert.Equal(expected[0], game.mSpeed);
			Engine.Run(0.1f);
			Assert.Equal(expected[0] * expected[2], game.mSpeed, 3);
			AudioSource music = new[] { game.mEMMusic, game.mEMMusic, game.mHIMusic, game.mHIMusic, game.mCMusic, game.mPMusic, game.mEMMusic, game.mHIMusic }[level - 1];
			Assert.Same(music, game.mMusic);
			Assert.Equal(level == 6 ? -30f : 0f, game.mMainCamera.transform.localEulerAngles.x);
			Assert.Equal(level == 6 ? -5f : 0f, game.mMainCamera.transform.localPosition.y, 3);
			Assert.Equal(level <= 4 ? 750 : 0, game.mClassicLevelUnlockScoreDictionary.GetValueOrDefault(2));
			Assert.Equal(level > 4 ? 1500 : 0, game.mArcadeLevelUnlockScoreDictionary.GetValueOrDefault(8));

			float distance = game.mDistance;
			Scenes.Rub(true);
			Engine.Step(1f / 60f);
			Assert.InRange(game.mDistance - distance, expected[4], expected[4] + 1f);
			Assert.Equal("+" + expected[4], game.mExtraScoreLabel.GetComponent<UILabel>().text);

			game.mSpeed = expected[1] - 0.001f;
			Engine.Run(4f);
			Assert.Equal((expected[1] - 0.001f) * expected[2], game.mSpeed, 3);
		}
	}

	static int Count(string name) {
		return Named(name).Length;
	}

	[Fact]
	public void TheTerrainIsTriangulatedIntoMeshesAndCollidersWithItsTriggersAndPlanesPlaced() {
		GameSceneScript game = Game(7);
		LevelGenerator generator = game.GetComponent<LevelGenerator>();
		foreach (GameObject plane in new[] { generator.mLeftPlane1, generator.mRightPlane1 }.Concat(Named("Obstacle(Clone)"))) {
			Mesh mesh = plane.GetComponent<MeshFilter>().mesh;
			Assert.Equal(3 * (mesh.vertices.Length - 2), mesh.triangles.Length);
			Assert.Equal(mesh.vertices.Length, plane.GetComponent<PolygonCollider2D>().points.Length);
			Assert.True(plane.GetComponent<PolygonCollider2D>().enabled);
		}
		Assert.Equal(1, Count("Obstacle(Clone)"));
		Assert.Equal(95f, generator.mFallTrigger1.transform.localPosition.y);
		Assert.Equal(95f / 4f, generator.mBackTrigger1.transform.localPosition.y);
		Assert.Equal(95f * 3f / 4f, generator.mFrontTrigger1.transform.localPosition.y);
		Assert.Equal(-5f - 10f + 9f, generator.mStartPlane1.transform.localPosition.y);
		Assert.Equal(95f + 10f, generator.mEndPlane1.transform.localPosition.y);
		Assert.False(generator.mTerrainPart2.activeSelf);
		Assert.Single(GameProperties.UsedParts);
		// level 7 places the part's pick-ups
		Assert.Equal(1, Count("SpeedUp(Clone)"));
		Assert.Equal(1, Count("SpeedDown(Clone)"));
		Assert.Equal(1, Count("ReverseControl(Clone)") + Count("ReverseMovement(Clone)"));
	}

	[Fact]
	public void AtTheFallTheNextPartIsBuiltAheadAndTheOldOneHiddenWithItsObstaclesAndPickUps() {
		GameSceneScript game = Game(7);
		LevelGenerator generator = game.GetComponent<LevelGenerator>();
		GameObject firstObstacle = Named("Obstacle(Clone)").Single();
		Scenes.Touch("BackTrigger");
		Assert.False(generator.mBackTrigger1.activeSelf);
		Scenes.Touch("FallTrigger");
		Assert.True(generator.mTerrainPart2.activeSelf);
		Assert.Equal(new Vector3(0f, 110f, 150f), generator.mTerrainPart2.transform.position);
		Assert.Equal(2, GameProperties.UsedParts.Count);

		Vector3 before = game.transform.position;
		Engine.Run(3.2f);
		Assert.InRange(game.transform.position.y, before.y + 15f, before.y + 16f);
		Assert.Equal(150f, game.transform.position.z, 1);
		Assert.True(game.mCameraShakeScript.enabled);
		Assert.NotEqual(new Vector3(0f, 0f, -10f), game.mMainCamera.transform.localPosition);
		Engine.Run(0.6f);
		Assert.False(game.mCameraShakeScript.enabled);
		Assert.Equal(new Vector3(0f, 0f, -10f), game.mMainCamera.transform.localPosition);
		Mesh mesh = generator.mLeftPlane2.GetComponent<MeshFilter>().mesh;
		Assert.Equal(3 * (mesh.vertices.Length - 2), mesh.triangles.Length);

		Scenes.Touch("BackTrigger");
		Assert.False(generator.mTerrainPart1.activeSelf);
		Assert.DoesNotContain(firstObstacle, Named("Obstacle(Clone)"));
		Assert.Equal(1, Count("SpeedUp(Clone)"));
		Assert.Equal(1, Count("ReverseControl(Clone)") + Count("ReverseMovement(Clone)"));
	}

	[Fact]
	public void DragMovesFaMirroredAndClampedAndTheFingerFollows() {
		GameSceneScript game = Game(1);
		Scenes.Drag(3f, 0f);
		Assert.Equal(-3f, game.Player.transform.position.x);
		Assert.Equal(3f, game.finger.transform.position.x);
		Scenes.Drag(-6f, 1f);
		Assert.Equal(4f, game.Player.transform.position.x);
		Assert.Equal(new Vector2(-4f, 1f), (Vector2)game.finger.transform.position);
	}

	[Fact]
	public void DragIsIgnoredForAnotherFingerAnotherObjectWhilePausedAndInAPitStop() {
		GameSceneScript game = Game(1);
		EasyTouch.RaiseDrag(new Gesture { fingerIndex = 1, pickObject = game.mDragCollider, position = new Vector2(2f, 0f) });
		EasyTouch.RaiseDrag(new Gesture { fingerIndex = 0, pickObject = game.finger, position = new Vector2(2f, 0f) });
		Time.timeScale = 0f;
		Scenes.Drag(2f, 0f);
		Time.timeScale = 1f;
		Scenes.Touch("PitStopTrigger");
		Scenes.Drag(2f, 0f);
		Assert.Equal(0f, game.Player.transform.position.x);
		Engine.Run(4.1f);
		Scenes.Drag(2f, 0f);
		Assert.Equal(-2f, game.Player.transform.position.x);
	}

	[Fact]
	public void RubbingAWallGivesTheBonusEveryHalfSecondAndLeavingStopsIt() {
		GameSceneScript game = Game(1);
		Scenes.Rub(true);
		Assert.True(game.Player.transform.Find("LeftRub").GetComponent<RubParticle>().mParticleSystem.activeSelf);
		Engine.Step(1f / 60f);
		Assert.True(game.mExtraScoreLabel.activeSelf);
		Assert.True(game.mRubSound.isPlaying);
		float distance = game.mDistance;
		Engine.Run(0.35f);
		Assert.False(game.mExtraScoreLabel.activeSelf);
		Engine.Run(0.3f);
		Assert.InRange(game.mDistance - distance, 20f + 0.5f * 5f, 20f + 0.7f * 5f);
		Assert.Equal(Mathf.CeilToInt(game.mDistance).ToString(), game.mDistanceText.text);

		Scenes.Rub(false);
		Assert.False(game.Player.transform.Find("LeftRub").GetComponent<RubParticle>().mParticleSystem.activeSelf);
		Engine.Run(0.7f);
		distance = game.mDistance;
		Engine.Run(1f);
		Assert.InRange(game.mDistance - distance, 4.9f, 5.2f);
		Assert.False(game.mRubSound.isPlaying);
	}

	[Fact]
	public void ACrashPlaysTheDeathStopsTheMusicAndShowsTheScoreAfterTwoSecondsUnlockingTheNextLevel() {
		GameSceneScript game = Game(1);
		game.mMusic.Play();
		game.mDistance = 750f;
		Vector3 position = game.Player.transform.position;
		Scenes.Crash(position.x + 1f);
		Assert.True(game.mPlayerScript.mLeftDeathAnimation.activeSelf);
		Assert.False(game.mPlayerScript.mRightDeathAnimation.activeSelf);
		Assert.Equal(position, game.mPlayerScript.mLeftDeathAnimation.transform.position);
		Assert.False(game.mMusic.isPlaying);
		Assert.True(game.mPlayerScript.mDeathSound.isPlaying);
		Assert.False(game.Player.renderer.enabled);
		Assert.False(game.finger.activeSelf);
		GameObject panel = game.mPlayerScript.mGameEndedScript.mGameEndedPanel;
		Engine.Run(2.1f);
		Assert.False(panel.activeSelf);
		Engine.Run(0.2f);
		Assert.True(panel.activeSelf);
		Assert.Equal(Mathf.CeilToInt(game.mDistance).ToString(), game.mPlayerScript.mGameEndedScript.mScoreLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("Level2Unlocked"));
	}

	// A crash at that contact x on that level, that far: the score still rises at speed 1 until the panel
	static GameSceneScript Crash(int level, float distance, float contactX) {
		GameSceneScript game = Game(level);
		game.mDistance = distance;
		Scenes.Crash(contactX);
		Engine.Run(2.3f);
		return game;
	}

	[Fact]
	public void TheDeathSideFollowsTheContactAndOnlyTheUnlockScoreOfTheNextLevelUnlocksIt() {
		GameSceneScript game = Crash(1, 740f, -1f);
		Assert.True(game.mPlayerScript.mRightDeathAnimation.activeSelf);
		Assert.False(game.mPlayerScript.mLeftDeathAnimation.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("Level2Unlocked"));
		Crash(5, 750f, 1f);
		Assert.Equal(1, PlayerPrefs.GetInt("Level6Unlocked"));
		Crash(7, 1490f, 1f);
		Assert.Equal(0, PlayerPrefs.GetInt("Level8Unlocked"));
		Crash(4, 5000f, 1f);
		Assert.Equal(0, PlayerPrefs.GetInt("Level5Unlocked"));
	}

	// Fa picks up that trigger one and a half seconds into a game of level 1
	static GameSceneScript PickUp(string tag) {
		GameSceneScript game = Game(1);
		Scenes.Touch(tag);
		Assert.Empty(Named(tag));
		Assert.True(game.mPlayerScript.mPickupSound.isPlaying);
		return game;
	}

	[Fact]
	public void EachOfTheFourteenPickUpsTakesItsEffect() {
		GameSceneScript game = PickUp("SpeedUpTrigger");
		Assert.Equal(10f, game.mSpeed);
		Engine.Run(4.1f);
		Assert.Equal(5f, game.mSpeed, 1);
		Assert.Equal(2.5f, PickUp("SpeedDownTrigger").mSpeed);
		game = PickUp("PitStopTrigger");
		Assert.Equal(0f, game.mSpeed);
		Engine.Run(4.1f);
		Assert.Equal(5f, game.mSpeed);

		game = PickUp("ReverseControlTrigger");
		Assert.Same(game.mReverseControlSprite, game.Player.GetComponent<SpriteRenderer>().sprite);
		Assert.True(game.mIsImmortal);
		Scenes.Drag(2f, 0f);
		Assert.Equal(2f, game.Player.transform.position.x);
		game = PickUp("ReverseMovementTrigger");
		Engine.Run(0.7f);
		Assert.True(game.mSpeed < 0f);
		Assert.Same(game.mReverseMovementSprite, game.Player.GetComponent<SpriteRenderer>().sprite);

		game = PickUp("ImmortalTrigger");
		Assert.True(game.mIsImmortal && game.Player.collider2D.isTrigger && game.mPlayerTween.enabled);
		Engine.Run(4.1f);
		Assert.False(game.mIsImmortal || game.Player.collider2D.isTrigger || game.mPlayerTween.enabled);

		game = PickUp("DoubleScoreTrigger");
		float distance = game.mDistance;
		Engine.Run(1f);
		Assert.InRange(game.mDistance - distance, 9.9f, 10.2f);

		LevelGenerator generator = PickUp("WhiteTextureTrigger").GetComponent<LevelGenerator>();
		Assert.Same(generator.mScalableTextures[24], generator.mRightPlane1.renderer.material.mainTexture);
		generator = PickUp("InvisibleEnvironmentTrigger").GetComponent<LevelGenerator>();
		Assert.Equal(0f, generator.mLeftPlane1.renderer.material.GetColor("_TintColor").a);
		Engine.Run(0.55f);
		Assert.Equal(1f, generator.mLeftPlane1.renderer.material.GetColor("_TintColor").a);

		Assert.Equal(1.7f, PickUp("FaSizeUpTrigger").Player.transform.localScale.x, 3);
		Assert.Equal(0.4f, PickUp("FaSizeDownTrigger").Player.transform.localScale.x, 3);
		Assert.Equal(0f, PickUp("InvisibleFaTrigger").Player.renderer.material.color.a);
		game = PickUp("AutoFireTrigger");
		Engine.Run(1f);
		Assert.Equal(3, Count("Fire(Clone)"));

		game = PickUp("DoubleFaTrigger");
		Assert.True(game.m2ndPlayer.renderer.enabled && game.m2ndPlayer.collider2D.enabled);
		Assert.Equal(0.5f, game.Player.transform.localScale.x);
		Assert.Equal(-1f, game.Player.transform.localPosition.x);
	}

	[Fact]
	public void LevelsChangeTexturesTilesAndColoursAndMoveTheWalls() {
		LevelGenerator generator = Game(1).GetComponent<LevelGenerator>();
		HashSet<Texture> textures = new HashSet<Texture>();
		for (int i = 0; i < 4; i++) {
			textures.Add(generator.mLeftPlane1.renderer.material.mainTexture);
			Assert.Same(generator.mLeftPlane1.renderer.material.mainTexture, generator.mRightPlane1.renderer.material.mainTexture);
			Engine.Run(20.1f);
		}
		Assert.True(textures.Count > 1);
		// With fewer plain textures than scalable ones every change still comes, resetting the tiles
		generator.mTextures = new Texture[] { generator.mTextures[0] };
		Vector2 untouched = new Vector2(1f, 1f);
		for (int i = 0; i < 3; i++) {
			generator.mLeftPlane1.renderer.material.mainTextureScale = untouched;
			Engine.Run(20.1f);
			Assert.NotEqual(untouched, generator.mLeftPlane1.renderer.material.mainTextureScale);
		}

		generator = Game(4).GetComponent<LevelGenerator>();
		Assert.True(generator.mLeftPlane1.renderer.material.mainTextureScale.x > 0.25f);
		Assert.True(generator.mLeftPlane1.renderer.material.mainTextureOffset.y < 0f);

		generator = Game(5).GetComponent<LevelGenerator>();
		Assert.Equal((Color)new Color32(0, 56, 70, 255), generator.mMainCamera.backgroundColor);
		Assert.Equal((Color)new Color32(0, 56, 70, 255), generator.mStartPlane1.renderer.material.color);

		GameSceneScript game = Game(8);
		generator = game.GetComponent<LevelGenerator>();
		Assert.InRange(generator.mLeftPlane1.transform.localPosition.x, -1.5f, 0f);
		Assert.NotEqual(-1f, generator.mLeftPlane1.transform.localPosition.x);
		Assert.NotEqual(1f, generator.mRightPlane1.transform.localPosition.x);
		Assert.True(game.mQuakeSound.isPlaying);
	}
}
