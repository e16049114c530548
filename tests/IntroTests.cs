using System.Globalization;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class IntroTests : PlayTests {

	[Fact]
	public void StartActivatesPlayGamesTriesSignInAndTakesTheDeviceLanguage() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fa-IR");
		try {
			Scenes.BuildIntroScene();
			string output = Output(() => Engine.Step(1f / 60f));
			Assert.IsType<PlayGamesPlatform>(Social.Active);
			Assert.Contains("Auth Not Success", output);
			Assert.Equal("Persian", Localization.language);
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void WarningThenLogoWithEyesThenNameThenMainMenu() {
		IntroSceneScript intro = Scenes.BuildIntroScene();
		Engine.Run(1.4f);
		Scenes.Click();
		Assert.True(intro.mWarningContainer.activeSelf);
		Engine.Run(0.2f);
		Assert.True(intro.mWarningButton.activeInHierarchy);

		Scenes.Click();
		Assert.False(intro.mWarningContainer.activeSelf);
		Assert.True(intro.mLogoContainer.activeSelf);
		Engine.Run(0.1f);
		Assert.Same(intro.mLeftEyeTexturesArray[1], intro.mLeftEyeTexture.mainTexture);
		Assert.Same(intro.mRightEyeTexturesArray[1], intro.mRightEyeTexture.mainTexture);

		Engine.Run(1.45f);
		Assert.False(intro.mLogoContainer.activeSelf);
		Assert.True(intro.mNameContainer.activeSelf);
		Assert.Equal("IntroScene", Application.loadedLevelName);
		Engine.Run(1.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
