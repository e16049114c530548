/*
 * Runs the intro scene. On start it activates the Google Play Games platform, tries to sign in the
 * local user, and sets the localization language from the Android device locale. The scene then
 * moves through its containers in order: warning, then logo, then name. Each step runs from a
 * public callback, and the last one loads the MainMenu level. While the logo is showing, a
 * coroutine loops the eye textures.
 */
using UnityEngine;
using System.Collections;

public class IntroSceneScript : MonoBehaviour {
    public GameObject mWarningContainer;
    public GameObject mLogoContainer;
    public GameObject mNameContainer;
    public GameObject mWarningButton;
    public UITexture mAnimationTexture;
    
    public UITexture mLeftEyeTexture;
    public UITexture mRightEyeTexture;
    
    public Texture[] mAnimationTexturesArray;
    public Texture[] mRightEyeTexturesArray;
    public Texture[] mLeftEyeTexturesArray;

    void Start () {
        GooglePlayGames.PlayGamesPlatform.Activate();
        // The sign-in result is only printed, so the intro carries on whether or not
        // authentication succeeds.
        Social.localUser.Authenticate((bool success) => {
            if (success) {
                print("Auth Success");
            }
            else {
                print("Auth Not Success");
            }
        });

        // This asks Java's Locale for the device default and gets its display language written in
        // US English. Localization.language therefore gets an English name, such as "French" on a
        // French device, whatever language the device itself uses.
        AndroidJavaClass javaClass = new AndroidJavaClass("java/util/Locale");
        AndroidJavaObject deviceLocal = javaClass.CallStatic<AndroidJavaObject>("getDefault");
        AndroidJavaObject USLocal = javaClass.GetStatic<AndroidJavaObject>("US");
        Localization.language = deviceLocal.Call<string>("getDisplayLanguage", USLocal);
    }

	public void onWarningButtonClicked () {
        mWarningContainer.SetActive(false);

        mLogoContainer.SetActive(true);        
        // The eye animation loops forever and is never stopped here. It ends when the level change
        // destroys this object.
        StartCoroutine(elvomexAnimationCoroutine());
    }

    public void onWarningTweensEnded () {
        mWarningButton.SetActive(true);
    }
        
        private IEnumerator warningPassCoroutine () {
        yield return new WaitForSeconds(2f);
        onWarningButtonClicked();
        }
    
    public void onLogoTweensEnded () {
        mLogoContainer.SetActive(false);

        mNameContainer.SetActive(true);
    }

    
    public void onNameTweensEnded () {
        Application.LoadLevel("MainMenu");
    }

    private IEnumerator introAnimationCoroutine () {
        int index = 0;

        // After a 3.55 s delay, one frame is shown every 0.02 s, and the index wraps back to 0 at
        // the end of the array.
        yield return new WaitForSeconds(3.55f);
        while (true) {
            mAnimationTexture.mainTexture = mAnimationTexturesArray[index];
            index++;
            if(index == mAnimationTexturesArray.Length) {
                index = 0;
            }
            yield return new WaitForSeconds(0.02f);
        }
    }

    private IEnumerator elvomexAnimationCoroutine () {
        // Both eyes share one index, which wraps on the left array's length, so the right array
        // must have at least as many entries. At 0.07 s a frame, this gives roughly 14 frames per
        // second.
        int index = 0;
        while (true) {
            mLeftEyeTexture.mainTexture = mLeftEyeTexturesArray[index];
            mRightEyeTexture.mainTexture = mRightEyeTexturesArray[index];
            index++;
            if (index == mLeftEyeTexturesArray.Length) {
                index = 0;
            }
            yield return new WaitForSeconds(0.07f);
        }
    }
}
