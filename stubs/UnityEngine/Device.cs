// Stand-in for Unity's Android bridge and social API (UnityEngine): AndroidJavaClass/AndroidJavaObject for
// java/util/Locale only (getDefault is this machine's current culture, US is en-US, getDisplayLanguage the
// language's English name), and Social, whose active platform answers the sign-in.
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

	public class AndroidJavaObject {
		CultureInfo mLocale;

		internal AndroidJavaObject(CultureInfo locale) {
			mLocale = locale;
		}

		// getDisplayLanguage(inLocale): only US English is asked for
		public T Call<T>(string methodName, params object[] args) {
			CultureInfo language = mLocale.IsNeutralCulture ? mLocale : mLocale.Parent;
			return (T)(object)language.EnglishName;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(null) {
		}

		// getDefault: Java's default locale is English where the system names none
		public T CallStatic<T>(string methodName, params object[] args) {
			CultureInfo current = CultureInfo.CurrentCulture;
			return (T)(object)new AndroidJavaObject(current.Name == "" ? new CultureInfo("en") : current);
		}

		// US
		public T GetStatic<T>(string fieldName) {
			return (T)(object)new AndroidJavaObject(new CultureInfo("en-US"));
		}
	}

	public static class Social {
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser {
			get { return Active.localUser; }
		}
	}
}

namespace UnityEngine.SocialPlatforms {

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
	}

	public interface ILocalUser {
		void Authenticate(Action<bool> callback);
	}
}
