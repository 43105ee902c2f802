// Stand-in for the Facebook sign-in SDK (Facebook.Unity). Plain: no real account; each login makes
// a new access token.
using System;
using System.Collections.Generic;

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult {
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult {
		AccessToken AccessToken { get; }
	}

	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; internal set; }
	}

	class LoginResult : ILoginResult {
		public string Error { get { return null; } }
		public bool Cancelled { get { return false; } }
		public AccessToken AccessToken { get; set; }
	}

	public static class FB {
		static FB() { UnityEngine.engine_loop.on_reset += LogOut; }

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse) {
			onInitComplete();
		}

		/// <summary>
		/// Permissions are ignored and login succeeds at once; the real SDK shows a dialog that can
		/// fail or be cancelled.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			AccessToken.CurrentAccessToken = new AccessToken { TokenString = "fb" + Guid.NewGuid().ToString("N") };
			callback(new LoginResult { AccessToken = AccessToken.CurrentAccessToken });
		}

		public static void LogOut() { AccessToken.CurrentAccessToken = null; }
	}
}
