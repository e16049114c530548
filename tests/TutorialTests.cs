/*
 * Plays the tutorial scene through Engine and Scenes and checks what its player script shows and
 * does. Tutorial builds the scene and runs it past the information labels, to the point where the
 * run has started. Warning reads the tip label, or gives null while that label is hidden. The
 * trigger tests touch the triggers in order, since each step expects the state that the previous
 * trigger and drag left behind. Other tests check crash recovery, wall rubbing and right-to-left
 * tips.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : PlayTests {

	// The tutorial after its information labels: moving
	static TutorialPlayerScript Tutorial() {
		TutorialSceneScript tutorial = Scenes.BuildTutorialScene();
		// 6.1 s is the moment at which TheInformationLabelsComeInOrder finds the labels gone and
		// mIsStarted true.
		Engine.Run(6.1f);
		return tutorial.Player.GetComponent<TutorialPlayerScript>();
	}

	static string Warning(TutorialPlayerScript player) {
		return player.WarningLabel.activeSelf ? player.WarningLabel.GetComponent<UILabel>().text : null;
	}

	[Fact]
	public void TheInformationLabelsComeInOrder() {
		TutorialSceneScript tutorial = Scenes.BuildTutorialScene();
		TutorialPlayerScript player = tutorial.Player.GetComponent<TutorialPlayerScript>();
		// The checks fall one second apart from 1.1 s: finger, then the Ka label with the player
		// hidden, player shown, Fa label, steering tip, then the start at 6.1 s, with the tip gone
		// by 10.1 s.
		Engine.Run(1.1f);
		Assert.False(player.Warning1Label.activeSelf);
		Assert.True(tutorial.finger.renderer.enabled);
		Assert.False(player.KaLabel.activeSelf);
		Engine.Run(1f);
		Assert.True(player.KaLabel.activeSelf);
		Assert.False(player.renderer.enabled);
		Engine.Run(1f);
		Assert.True(player.renderer.enabled);
		Assert.False(player.FaLabel.activeSelf);
		Engine.Run(1f);
		Assert.True(player.FaLabel.activeSelf);
		Assert.Null(Warning(player));
		Engine.Run(1f);
		Assert.Equal("Drag your finger to steer Fa", Warning(player));
		Assert.False(tutorial.mIsStarted);
		Engine.Run(1f);
		Assert.False(player.KaLabel.activeSelf || player.FaLabel.activeSelf);
		Assert.True(tutorial.mIsStarted);
		Engine.Run(4f);
		Assert.Null(Warning(player));
	}

	[Fact]
	public void TheTriggersTeachTheLeftAndRightDragsAndTheLastOnesEndTheTutorial() {
		TutorialPlayerScript player = Tutorial();
		// Each teaching trigger pauses the run until the matching drag is made; x goes to 1 after
		// the left drag and to −1 after the right one.
		Scenes.Touch("FirstTutorialTrigger");
		Assert.Equal("Drag your finger to the left", Warning(player));
		Assert.False(player.mTutorialSceneScript.mIsStarted);
		Assert.True(player.Finger.transform.Find("DragCollider").gameObject.activeSelf);
		Engine.Run(0.5f);
		Assert.InRange(player.mFingerTween.transform.localPosition.x, -1.4f, -0.1f);
		Scenes.Drag(-1f, 0f);
		Assert.Equal("Good job", Warning(player));
		Assert.Equal(Color.green, player.WarningLabel.GetComponent<UILabel>().color);
		Assert.True(player.mTutorialSceneScript.mIsStarted);
		Assert.False(player.mFingerTween.activeSelf);
		Assert.Equal(1f, player.transform.position.x);

		Scenes.Touch("SecondTutorialTrigger");
		Engine.Run(1f);
		Assert.Equal(1.6f, player.transform.localPosition.x);
		Scenes.Touch("ThirdTutorialTrigger");
		Assert.Equal("Drag your finger to the right", Warning(player));
		Assert.False(player.mTutorialSceneScript.mIsStarted);
		Scenes.Drag(1f, 0f);
		Assert.Equal("Good job", Warning(player));
		Assert.Equal(-1f, player.transform.position.x);

		foreach (string last in new[] { "FourthTutorialTrigger", "FifthTutorialTrigger", "SixthTutorialTrigger" }) {
			// PlayerPrefs is cleared before each later trigger, so TutorialPassed can only read 1
			// if that trigger set it.
			if (last != "FourthTutorialTrigger") {
				PlayerPrefs.DeleteAll();
				player = Tutorial();
			}
			Scenes.Touch(last);
			Engine.Run(0.8f);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(1, PlayerPrefs.GetInt("TutorialPassed"));
			Assert.True(player.mGameEndedScript.mGameEndedPanel.activeSelf);
			Assert.Equal("0", player.mGameEndedScript.mScoreLabel.text);
			Assert.False(player.mPauseButton.activeSelf);
		}
	}

	[Fact]
	public void ADragTheWrongWayAtTheFirstAndThirdTriggerDoesNothing() {
		TutorialPlayerScript player = Tutorial();
		Scenes.Touch("FirstTutorialTrigger");
		Scenes.Drag(1f, 0f);
		Assert.Equal(0f, player.transform.position.x);
		Assert.Equal("Drag your finger to the left", Warning(player));
		Scenes.Drag(-1f, 0f);
		Scenes.Touch("ThirdTutorialTrigger");
		// A second leftward drag, made while already at x 1, is not accepted at the trigger that
		// asks for the right.
		Scenes.Drag(-2f, 0f);
		Assert.Equal(1f, player.transform.position.x);
		Assert.Equal("Drag your finger to the right", Warning(player));
		Assert.False(player.mTutorialSceneScript.mIsStarted);
	}

	[Fact]
	public void ACrashRestoresTheStateOfTheLastCheckpoint() {
		TutorialPlayerScript player = Tutorial();
		TutorialSceneScript tutorial = player.mTutorialSceneScript;
		Scenes.Touch("FirstTutorialTrigger");
		// The distance and scene position at the moment the first trigger is touched are the
		// checkpoint a crash returns to.
		float distance = tutorial.mDistance;
		Vector3 position = tutorial.transform.position;
		Scenes.Drag(-1f, 0f);
		Engine.Run(1f);
		Scenes.Crash(2f);
		Assert.True(player.mLeftDeathAnimation.activeSelf);
		Assert.False(player.renderer.enabled || player.collider2D.enabled || tutorial.finger.activeSelf);
		Engine.Run(2.1f);
		Assert.Equal(distance, tutorial.mDistance);
		// The counter shows the distance rounded up, so 12.3 would read 13.
		Assert.Equal(Mathf.CeilToInt(distance).ToString(), tutorial.mDistanceText.text);
		Assert.Equal(position, tutorial.transform.position);
		Assert.Equal(0f, player.transform.position.x);
		Assert.False(player.mLeftDeathAnimation.activeSelf);
		Assert.True(player.renderer.enabled && player.collider2D.enabled && tutorial.finger.activeSelf && player.mFingerTween.activeSelf);
		// The player is back waiting at the checkpoint, and a left drag starts the run again.
		Assert.False(tutorial.mIsStarted || tutorial.mIsCrashed);
		Scenes.Drag(-1f, 0f);
		Assert.True(tutorial.mIsStarted);
	}

	[Fact]
	public void RubbingAWallInTheTutorialCountsDoubleInGreen() {
		TutorialSceneScript tutorial = Tutorial().mTutorialSceneScript;
		Scenes.Rub(true);
		// A single frame is enough for the counter to take the rub style.
		Engine.Step(1f / 60f);
		Assert.Equal((Color)new Color32(58, 118, 0, 255), tutorial.mDistanceText.color);
		Assert.Equal(100, tutorial.mDistanceText.fontSize);
		Assert.True(tutorial.mRubSound.isPlaying);
		float distance = tutorial.mDistance;
		Engine.Run(1f);
		// About 8 distance per second while rubbing, against about 4 without, is the doubling
		// checked here.
		Assert.InRange(tutorial.mDistance - distance, 7.9f, 8.2f);

		Scenes.Rub(false);
		Engine.Step(1f / 60f);
		Assert.Equal(Color.white, tutorial.mDistanceText.color);
		Assert.Equal(44, tutorial.mDistanceText.fontSize);
		distance = tutorial.mDistance;
		Engine.Run(1f);
		Assert.InRange(tutorial.mDistance - distance, 3.9f, 4.1f);
	}

	[Fact]
	public void PersianAndArabicTipsAreRenderedRightToLeftAndAnUnknownLanguageShowsEnglish() {
		string[][] tips = {
			new[] { "Persian", "انگشتت را بکش تا فا را هدایت کنی", "Right" },
			new[] { "Arabic", "اسحب إصبعك لتوجيه فا", "Right" },
			new[] { "Klingon", "Drag your finger to steer Fa", "Automatic" }
		};
		foreach (string[] tip in tips) {
			// The language is set before the scene is built, and it overrides the English set by
			// PlayTests.
			Localization.language = tip[0];
			TutorialPlayerScript player = Tutorial();
			// Persian and Arabic tips must appear reversed character by character, so each
			// expected text is its source reversed; the unknown language falls back to the English
			// text, left unreversed.
			string expected = tip[0] == "Klingon" ? tip[1] : new string(tip[1].Reverse().ToArray());
			Assert.Equal(expected, Warning(player));
			Assert.Equal(tip[2], player.WarningLabel.GetComponent<UILabel>().alignment.ToString());
		}
	}
}
