/*
 * Drives the login screen end to end through the world fixture. Each test clicks a login button or
 * sends the player text commands, then runs frames until the shared client and server log shows an
 * expected line. It then checks log lines, files in the test's data folder and singleton state.
 * Guest, Facebook and Google logins are checked for the JSON they send, and refused versions,
 * unknown guest ids and dropped connections for how the screen resets. Restarts inside one test
 * show what survives a relaunch: the saved guest id and the server switch.
 */
using System.IO;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class LoginTests {
	[Fact]
	public void guest_login_goes_through_the_server_chain_to_the_lobby_and_pings() {
		using (world w = new world(ping: 1)) {
			w.run("click btn_guest");
			// No frames have run since the click, so the click handler itself must disable the
			// button, not a server reply.
			Assert.False(w.enabled("btn_guest"));
			w.until(() => w.log.Contains("recv C_MSG_LOBBY_START check_receipt_=True"));
			Assert.True(File.Exists(w.file("switch.info")));
			// The log is never cleared by restart, so the counts below cover both runs: the
			// generated 32-character id is reused, giving one CREATE_GUEST_ID and one
			// SERVER_SWITCH but two guest logins with this gid.
			string gid = File.ReadAllText(w.file("gid.txt"));
			Assert.Equal(32, gid.Length);
			string push_token = Singleton<push_alert_mgr>.Inst.GetPushToken();
			// The guest login body carries the saved id, a fixed device type and the push token
			// taken from push_alert_mgr.
			Assert.Contains("recv C_MSG_LOGIN_BY_GUEST_ID {\"gid\":\"" + gid + "\",\"dt\":\"android\",\"pt\":\"" + push_token + "\"}", w.log);
			Assert.Contains("recv C_MSG_CREATE_NICKNAME name_=test", w.log);
			// A nonzero relogin token marks an accepted session; other tests read zero as not
			// logged in.
			Assert.NotEqual(0UL, Singleton<info_network>.Inst.relogin_token);
			w.until(() => w.server.pings >= 2);

			w.restart();
			w.login();
			Assert.Equal(1, w.count("recv C_MSG_SERVER_SWITCH"));
			Assert.Equal(1, w.count("recv C_MSG_CREATE_GUEST_ID"));
			Assert.Equal(2, w.count("recv C_MSG_LOGIN_BY_GUEST_ID {\"gid\":\"" + gid));
		}
	}

	[Fact]
	public void a_dropped_connection_enables_the_buttons_and_clears_the_session() {
		using (world w = new world()) {
			w.login();
			// Gold and an open message box are set before the drop so the test can see that the
			// drop clears both.
			Singleton<my_info>.Inst.Gold = 100;
			Singleton<msg_box>.Inst.show("제목", "내용", msg_box.type.ok);
			w.server.drop();
			// The guest button coming back on is the sign that the client has finished handling
			// the drop.
			w.until(() => w.enabled("btn_guest"));
			Assert.Equal(0, Singleton<my_info>.Inst.Gold);
			Assert.Null(GameObject.Find("lb_title"));
			Assert.False(Singleton<Network>.Inst.Connected);
		}
	}

	[Fact]
	public void a_refused_version_shows_the_error_pop_up_until_ok() {
		// A minimum version of 1 makes the server refuse this client, so login must end in the
		// error pop-up with the connection closed.
		using (world w = new world(min_version: 1)) {
			w.run("click btn_guest");
			w.until(() => GameObject.Find("lb_title") != null);
			Assert.Equal("오류", w.text("lb_title"));
			Assert.Equal(Singleton<str_mgr>.Inst.get(error_type.E_OLD_VERSION), w.text("lb_contents"));
			Assert.False(Singleton<Network>.Inst.Connected);
			w.run("click btn_ok");
			Assert.Null(GameObject.Find("lb_title"));
		}
	}

	[Fact]
	public void an_unknown_guest_id_is_refused() {
		using (world w = new world()) {
			// A well-formed id that this fresh server never created, so the guest login fails and
			// the token stays zero.
			File.WriteAllText(w.file("gid.txt"), "0123456789abcdef0123456789abcdef");
			w.run("click btn_guest");
			w.until(() => w.log.Contains("fail msg_login"));
			Assert.Equal(0UL, Singleton<info_network>.Inst.relogin_token);
			Assert.False(Singleton<Network>.Inst.Connected);
		}
	}

	[Fact]
	public void facebook_login_sends_the_new_access_token() {
		using (world w = new world()) {
			w.login("btn_facebook");
			Assert.True(FB.IsLoggedIn);
			string token = AccessToken.CurrentAccessToken.TokenString;
			// The pt value is left open here because only the access token under "at" is being
			// checked.
			Assert.Contains("recv C_MSG_LOGIN_BY_FACEBOOK {\"at\":\"" + token + "\",\"dt\":\"android\",\"pt\":\"", w.log);
			w.until(() => Singleton<info_network>.Inst.relogin_token != 0);
		}
	}

	[Fact]
	public void google_login_sends_the_server_auth_code() {
		using (world w = new world()) {
			w.login("btn_google");
			// Only the shape is checked: a token of "4/" plus 32 hex digits, a pt beginning with
			// "fcm", and tt set to 1.
			Assert.Matches("recv C_MSG_LOGIN_BY_GOOGLE \\{\"token\":\"4/[0-9a-f]{32}\",\"dt\":\"android\",\"pt\":\"fcm[0-9a-f]+\",\"tt\":\"1\"\\}", w.log);
			w.until(() => Singleton<info_network>.Inst.relogin_token != 0);
		}
	}

	[Fact]
	public void sign_out_leaves_the_sdk_of_the_last_login() {
		using (world w = new world()) {
			w.login("btn_facebook");
			// Sign-out must leave the SDK of the most recent login: Facebook in the first run,
			// Google Play Games after the restart.
			w.run("click btn_signout");
			Assert.False(FB.IsLoggedIn);

			w.restart();
			w.login("btn_google");
			Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
			w.run("click btn_signout");
			Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
		}
	}
}
