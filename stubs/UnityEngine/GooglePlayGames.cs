// Stand-in for the Google Play Games sign-in SDK (GooglePlayGames and GooglePlayGames.BasicApi).
// Plain: authentication always succeeds, and each sign-in makes a new server auth code.
using System;

namespace GooglePlayGames.BasicApi {
	public enum CommonStatusCodes { SuccessCached = -1, Success = 0, SignInRequired = 4, NetworkError = 7, InternalError = 8, Canceled = 16, }

	public class PlayGamesClientConfiguration {
		public class Builder {
			public Builder AddOauthScope(string scope) { return this; }
			public Builder WithPermissionRationale(string rationale) { return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames {
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform {
		static PlayGamesPlatform instance_;
		bool authenticated_;
		string token_;

		static PlayGamesPlatform() { UnityEngine.engine_loop.on_reset += () => instance_ = null; }

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return instance_ ?? (instance_ = new PlayGamesPlatform()); } }
		public static void InitializeInstance(PlayGamesClientConfiguration config) { }
		public static PlayGamesPlatform Activate() { return Instance; }

		/// <summary>
		/// The silent flag is ignored and the callback gets true at once; the real platform signs
		/// in asynchronously and can report failure.
		/// </summary>
		public void Authenticate(Action<bool> callback, bool silent) {
			authenticated_ = true;
			token_ = "ya" + Guid.NewGuid().ToString("N");
			callback(true);
		}

		public bool IsAuthenticated() { return authenticated_; }

		public void GetServerAuthCode(Action<CommonStatusCodes, string> callback) {
			callback(CommonStatusCodes.Success, "4/" + Guid.NewGuid().ToString("N"));
		}

		public string GetAccessToken() { return authenticated_ ? token_ : null; }

		public void SignOut() {
			authenticated_ = false;
			token_ = null;
		}
	}
}
