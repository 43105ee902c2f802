using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ComponentTests {
	/// <summary>
	/// Cmd that appends its name to a shared list, plus the index when run with one, so a test can
	/// check which commands ran and in what order.
	/// </summary>
	class record : Cmd {
		public List<string> calls;
		public string name;
		public override void Execute() { calls.Add(name); }
		public override void Execute(int index_) { calls.Add(name + index_); }
	}

	[Fact]
	public void a_push_message_is_logged_with_its_data() {
		using (world w = new world(false)) {
			w.run("push 이벤트 보상이 도착했습니다");
			// The carriage returns are stripped so that the title line still matches when the log
			// uses CRLF line endings.
			Assert.Contains("title: 이벤트\n", w.log.Replace("\r", ""));
			Assert.Contains("body: 보상이 도착했습니다", w.log);
			Assert.Contains("from: /topics/TestTopic", w.log);
			// A second message is delivered directly through FirebaseMessaging with one data
			// entry, which the log is expected to show indented by two spaces.
			Firebase.Messaging.FirebaseMessaging.deliver("t", "b", new Dictionary<string, string> { { "gift", "chip" } });
			Assert.Contains("  gift: chip", w.log);
		}
	}

	[Fact]
	public void reporter_gui_draws_each_frame_through_the_reporter() {
		using (world w = new world(false)) {
			// Resetting first means the three frames below are the only ones counted by the
			// reporter that player builds.
			engine_loop.reset();
			new player();
			for (int i = 0; i < 3; ++i) engine_loop.frame(0.1f);
			Assert.Equal(3, GameObject.Find("reporter").GetComponent<Reporter>().drawn_frames);
		}
	}

	[Fact]
	public void msg_box_buttons_run_their_command_then_close() {
		using (world w = new world(false)) {
			List<string> calls = new List<string>();
			msg_box box = Singleton<msg_box>.Inst;
			box.show("제목", "내용", msg_box.type.okcancel);
			// The commands are set after show, so this test relies on show leaving them alone
			// until a button is clicked.
			box.CmdOk = new record { calls = calls, name = "ok" };
			box.CmdCancel = new record { calls = calls, name = "cancel" };
			w.run("click btn_ok");
			// GameObject.Find skips destroyed and inactive objects, so a null result means the box
			// closed.
			Assert.Null(GameObject.Find("lb_title"));

			box.show("제목2", "내용2", msg_box.type.okcancel);
			box.CmdCancel = new record { calls = calls, name = "cancel" };
			// Showing twice while the box is open must reuse one box: a single lb_title label
			// holding the latest title, and only one cancel entry recorded. The cancel command set
			// at the first show never runs, because ok was clicked then.
			box.show("제목3", "내용3", msg_box.type.okcancel);
			box.CmdCancel = new record { calls = calls, name = "cancel" };
			Assert.Equal("제목3", w.text("lb_title"));
			Assert.Single(box.GetComponentsInChildren<UILabel>(true), l => l.name == "lb_title");
			w.run("click btn_cancel");
			Assert.Null(GameObject.Find("lb_title"));
			Assert.Equal(new[] { "ok", "cancel" }, calls);
		}
	}

	/// <summary>
	/// The object is parented with worldPositionStays false, so its local values stay as created.
	/// Components are added in order, and each MonoBehaviour gets Awake as it is added because the
	/// object is active.
	/// </summary>
	static GameObject make(string name, GameObject parent, params Type[] components) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	[Fact]
	public void icon_drop_drags_a_clone_and_drops_it_on_a_slot_or_nowhere() {
		using (world w = new world(false)) {
			List<string> calls = new List<string>();
			GameObject root = make("drag_root", null, typeof(UIDragDropRoot));
			GameObject slot = make("slot", root);
			DropContainer[] containers = new DropContainer[2];
			// Two drop targets with Slot_Index 1 and 2. They start inactive and are expected to
			// appear only while a drag is under way.
			for (int i = 0; i < 2; ++i) {
				containers[i] = make("drop" + i, root, typeof(DropContainer), typeof(BoxCollider)).GetComponent<DropContainer>();
				containers[i].Slot_Index = i + 1;
				containers[i].gameObject.SetActive(false);
			}
			IconDrop icon = make("icon", slot, typeof(IconDrop), typeof(BoxCollider)).GetComponent<IconDrop>();
			icon.cloneOnDrag = true;
			icon.Command = new record { calls = calls, name = "drop" };
			UICamera.currentCamera = make("camera", null, typeof(Camera)).GetComponent<Camera>();
			// One frame runs Start for every component made above before any drag begins.
			engine_loop.frame(0.02f);

			// A drag starts on a press; the clone takes over the touch.
			Func<UICamera.MouseOrTouch> drag = () => {
				UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch { pos = new Vector2(40, 30), pressed = icon.gameObject };
				UICamera.currentTouch = touch;
				UICamera.Notify(icon.gameObject, "OnPress", true);
				icon.StartDragging();
				return touch;
			};

			UICamera.MouseOrTouch t1 = drag();
			GameObject clone = t1.dragged;
			Assert.True(clone != icon.gameObject && clone.name == "icon(Clone)");
			Assert.True(clone.transform.parent == root.transform);
			Assert.Equal(40, clone.transform.position.x);
			Assert.False(clone.GetComponent<BoxCollider>().enabled);
			Assert.False(slot.activeSelf);
			Assert.True(containers[0].gameObject.activeSelf && containers[1].gameObject.activeSelf);
			// Dropping on containers[1], whose Slot_Index is 2, must run the command with index 2
			// (giving "drop2"), destroy the clone, show the slot again and hide both targets.
			UICamera.Notify(clone, "OnDragDropRelease", containers[1].gameObject);
			Assert.True(clone == null);
			Assert.True(slot.activeSelf);
			Assert.False(containers[0].gameObject.activeSelf || containers[1].gameObject.activeSelf);
			Assert.Equal(new[] { "drop2" }, calls);

			// With no CmdEmpty set, a drop on nothing puts the slot back and records nothing.
			UICamera.Notify(drag().dragged, "OnDragDropRelease", null);
			Assert.True(slot.activeSelf);
			Assert.Equal(1, calls.Count);

			icon.CmdEmpty = new record { calls = calls, name = "empty" };
			// Once CmdEmpty is set, a drop on nothing runs that command instead, and the slot
			// stays hidden.
			UICamera.Notify(drag().dragged, "OnDragDropRelease", null);
			Assert.False(slot.activeSelf);
			Assert.Equal(new[] { "drop2", "empty" }, calls);
		}
	}

	/// <summary>
	/// Vectors count as equal when they lie within 0.01 units of each other.
	/// </summary>
	static void near(Vector3 expected, Vector3 actual) {
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}

	[Fact]
	public void camera_3rd_follows_its_target_at_once_or_by_distance_bands() {
		using (world w = new world(false)) {
			camera_3rd cam = make("cam", null, typeof(camera_3rd)).GetComponent<camera_3rd>();
			GameObject target = make("target", null);
			target.transform.position = new Vector3(100, 0, 50);
			cam.set_target(target);
			engine_loop.frame(0.1f);
			// The expected offset puts the camera on a sphere of radius d around the target, with
			// elevation a and turn r. For example, a = r = 0 gives (0, 0, d).
			double a = cam._angle * Math.PI / 180, r = cam._r * Math.PI / 180, d = cam._dist;
			Vector3 offset = new Vector3((float)(-d * Math.Cos(a) * Math.Sin(r)), (float)(d * Math.Sin(a)), (float)(d * Math.Cos(a) * Math.Cos(r)));
			near(target.transform.position + offset, cam.transform.position);
			// The camera's forward axis must point back along the offset, which means it faces the
			// target.
			near(offset * (-1 / offset.magnitude), cam.transform.rotation * new Vector3(0, 0, 1));

			// From a look-at point at the old target, the camera moves toward the new one at the
			// speed of the distance band it is in, and snaps onto it within 5 units.
			float[,] bands = { { 400, 1000 }, { 250, 800 }, { 150, 500 }, { 100, 300 }, { 50, 200 } };
			Vector3 look = target.transform.position;
			for (int i = 0; i < bands.GetLength(0); ++i) {
				target.transform.position = look + new Vector3(bands[i, 0], 0, 0);
				cam.set_target(target, camera_3rd.move_mode.time_step);
				engine_loop.frame(0.01f);
				// The first column is how far the target jumps and the second is the speed
				// expected at that distance. One 0.01 s frame moves the look point speed × 0.01,
				// so 400 units away at 1000 moves it 10 units.
				look = look + new Vector3(bands[i, 1] * 0.01f, 0, 0);
				near(look + offset, cam.transform.position);
				look = target.transform.position;
				// Setting the target without a mode puts the camera straight onto it, so each band
				// starts from a settled camera.
				cam.set_target(target);
				engine_loop.frame(0.01f);
			}
			// A jump of 4 units lies within the snap range, so a single time_step frame lands the
			// camera exactly at target plus offset.
			target.transform.position = look + new Vector3(4, 0, 0);
			cam.set_target(target, camera_3rd.move_mode.time_step);
			engine_loop.frame(0.01f);
			near(target.transform.position + offset, cam.transform.position);
		}
	}
}
