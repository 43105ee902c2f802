/*
 * Checks the start sequence, the server picker on the login screen and scene_mgr's switching
 * rules. world has already run the player to its login screen, without a server here. The picker
 * test saves a typed address to ip_custom.txt and a listed one to ip.txt, then restarts to check
 * both are read back. The last test starts its own player and steps frames by hand to see when a
 * scene change takes effect.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void start_runs_the_intro_then_the_login_screen() {
		using (world w = new world(false)) {
			Assert.True(Singleton<scene_mgr>.Inst.is_current_scene(define.scene.login));
			// At least one second of engine time has passed, so the intro ran before the login
			// screen.
			Assert.True(Time.time >= 1);
			Assert.Equal("IP", w.text("btnip/Label"));
			Assert.Equal(File.ReadAllText("Resources/rev.txt").Trim(), w.text("revision(Clone)/Label"));
			Assert.True(w.enabled("btn_guest") && w.enabled("btn_google") && w.enabled("btn_facebook"));
			Assert.NotNull(GameObject.FindWithTag("gm_cmd"));
			// The screen command writes the UI tree to the log as "> path: text" lines.
			w.run("screen");
			Assert.Contains("> root/UI Root/provider/btnip/Label: IP", w.log);
		}
	}

	[Fact]
	public void server_choice_is_saved_and_read_back() {
		using (world w = new world(false)) {
			w.run("click btnip");
			// The provider object is hidden while the picker is open.
			Assert.Null(GameObject.Find("provider"));
			GameObject.Find("input_ip").GetComponent<UIInput>().value = "127.0.0.1";
			w.run("click item_ip_custom", "click btn_guest");
			Assert.Equal("127.0.0.1", Singleton<Network>.Inst.ip);
			// This world has no server, so the guest click fails and the test waits for the button
			// to come back.
			w.until(() => w.enabled("btn_guest"));

			// Typing into the input instead of setting it saves the custom address to
			// ip_custom.txt and shows the provider again.
			w.run("click btnip", "type input_ip 127.0.0.1", "click item_ip_custom");
			Assert.Equal("127.0.0.1", File.ReadAllText(w.file("ip_custom.txt")));
			Assert.NotNull(GameObject.Find("provider"));
			Assert.Equal("개발", w.text("Label_cursel"));

			w.run("click btnip", "click item_ip(Clone)");
			// Picking a list item saves its address to ip.txt, apart from the custom one.
			Assert.Equal("10.0.0.118", File.ReadAllText(w.file("ip.txt")));
			Assert.Equal("개발2", w.text("Label_cursel"));

			// Both choices survive a restart: the label from ip.txt and the input filled from
			// ip_custom.txt.
			w.restart();
			Assert.Equal("개발2", w.text("Label_cursel"));
			w.run("click btnip");
			Assert.Equal("127.0.0.1", w.text("input_ip/Label"));
		}
	}

	[Fact]
	public void scene_changes_wait_for_the_load_and_the_same_scene_is_not_set_twice() {
		using (world w = new world(false)) {
			// Starts over with a player whose frames and frame times the test controls.
			engine_loop.reset();
			new player();
			engine_loop.frame(0.1f);
			scene_mgr scenes = Singleton<scene_mgr>.Inst;
			Assert.Equal(define.scene.intro, scenes.cur_scene());
			scenes.set_next(define.scene.login);
			// run_scene does not switch at once; the change is seen only after a frame.
			scenes.run_scene();
			Assert.Equal(define.scene.intro, scenes.cur_scene());
			engine_loop.frame(0.1f);
			Assert.Equal(define.scene.login, scenes.cur_scene());

			GameObject root = GameObject.Find("root");
			// Setting the current scene again logs "Same Scene Setting" and keeps the same root
			// object.
			scenes.set_next(define.scene.login);
			engine_loop.frame(0.1f);
			Assert.Contains("Same Scene Setting", w.log);
			Assert.True(root == GameObject.Find("root"));
		}
	}
}
