// Stand-in for Google Play Games: Activate makes it the active social platform. The sign-in service is not
// rebuilt: signing in always fails.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

	public class PlayGamesPlatform : ISocialPlatform {
		ILocalUser mLocalUser = new PlayGamesLocalUser();

		public static PlayGamesPlatform Activate() {
			PlayGamesPlatform platform = new PlayGamesPlatform();
			Social.Active = platform;
			return platform;
		}

		public ILocalUser localUser {
			get { return mLocalUser; }
		}
	}

	class PlayGamesLocalUser : ILocalUser {
		public void Authenticate(Action<bool> callback) {
			callback(false);
		}
	}
}
