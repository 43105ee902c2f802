/*
 * Tests resuming a session once the connection is gone. After a drop the stored relogin token
 * resumes the session. When a new server refuses the token, the client falls back to a full login
 * of the last type. Pausing and resuming the app either resumes the ping or closes the connection.
 * Each test logs in first, then breaks or pauses the connection and follows the shared log.
 */
using System.Threading;
using Xunit;

public class ReloginTests {
	[Fact]
	public void after_a_drop_the_stored_token_resumes_the_session() {
		using (world w = new world()) {
			w.login();
			ulong token = Singleton<info_network>.Inst.relogin_token;
			w.server.drop();
			w.until(() => w.enabled("btn_guest"));
			w.run("click btn_guest");
			// The guest click after a drop must send the stored token instead of logging in again.
			w.until(() => w.log.Contains("recv C_MSG_RELOGIN token_=" + token));
			w.until(() => w.log.Contains(">>>>> C_MSG_RELOGIN"));
			// There is no new server switch or guest login, but a second PROXY_INFO, so the
			// reconnect repeats the proxy step.
			Assert.Equal(1, w.count("recv C_MSG_SERVER_SWITCH"));
			Assert.Equal(2, w.count("recv C_MSG_PROXY_INFO"));
			Assert.Equal(1, w.count("recv C_MSG_LOGIN_BY_GUEST_ID"));
			Assert.True(Singleton<Network>.Inst.Connected);
		}
	}

	[Fact]
	public void a_refused_relogin_logs_in_again_with_the_last_login_type() {
		using (world w = new world()) {
			w.login("btn_facebook");
			// A new server never issued the stored token, so the relogin is refused with
			// E_BAD_TOKEN and the client logs in with Facebook again.
			w.server.stop();
			w.server = new server();
			w.until(() => w.enabled("btn_facebook"));
			w.login("btn_facebook");
			Assert.Contains("recv C_MSG_RELOGIN", w.log);
			Assert.Contains(Singleton<str_mgr>.Inst.get(error_type.E_BAD_TOKEN), w.log);
			Assert.Equal(2, w.count("recv C_MSG_LOGIN_BY_FACEBOOK"));
			w.until(() => Singleton<info_network>.Inst.relogin_token != 0);
		}
	}

	[Fact]
	public void resume_within_the_ping_time_pings_at_once_and_after_it_closes() {
		using (world w = new world(ping: 1)) {
			w.login();
			w.until(() => w.server.pings >= 1);
			w.run("pause");
			// While paused nothing may be sent, and no ping arrives within 300 ms.
			Assert.False(Singleton<main_loop>.Inst.ReadyToSend);
			int pings = w.server.pings;
			Thread.Sleep(300);
			Assert.Equal(pings, w.server.pings);
			w.run("resume");
			Assert.True(Singleton<main_loop>.Inst.ReadyToSend);
			// A resume within the ping time sends one ping at once, then the regular chain carries
			// on.
			w.until(() => w.server.pings == pings + 1, 0.5);
			w.until(() => w.server.pings >= pings + 2, 3);
			w.player.wait(3);
			// With a one-second ping, a cap of five over the waits rules out a second ping chain
			// started by the resume.
			Assert.True(w.server.pings <= pings + 5, "one ping chain after resume");

			w.run("pause");
			// A pause longer than the one-second ping time makes the client close the connection
			// itself, with no disconnect command, and the guest button stays off.
			Thread.Sleep(1300);
			w.run("resume");
			Assert.False(Singleton<Network>.Inst.Connected);
			w.until(() => w.log.Contains("socket not connected") || w.log.Contains("closed by me"));
			Assert.DoesNotContain("Execute Disconnect CMD", w.log);
			Assert.False(w.enabled("btn_guest"));
		}
	}
}
