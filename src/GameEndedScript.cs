/*
 * Shows the game-ended panel with the score. When a game scene script is set, it unlocks the next
 * level once the score reaches that level's threshold: levels up to 4 read the classic table,
 * later ones the arcade table. Restart marks the game scene as restarting and loads GameScene.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameEndedScript : MonoBehaviour {

	public GameObject mGameEndedPanel;
	public UILabel mScoreLabel;
	public GameSceneScript mGameSceneScript;

	public void EnableGameEnded(int score){
		mScoreLabel.text = score.ToString();
		mGameEndedPanel.SetActive(true);

		if (mGameSceneScript != null) {
			Dictionary<int, int> unlockScores = GameProperties.Level <= 4 ? mGameSceneScript.mClassicLevelUnlockScoreDictionary : mGameSceneScript.mArcadeLevelUnlockScoreDictionary;
			int nextLevel = GameProperties.Level + 1;
			if (unlockScores.ContainsKey(nextLevel) && score >= unlockScores[nextLevel]) {
				PlayerPrefs.SetInt("Level" + nextLevel + "Unlocked", 1);
			}
		}
	}

	public void onRestartButtonClicked(){
		mGameSceneScript.mBRestarting = true;
		Application.LoadLevel("GameScene");
	}
}
