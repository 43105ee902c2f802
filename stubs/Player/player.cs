// Stand-in for the Unity player: loads the game's scenes (Scenes/*.layout), runs frames in real
// time and takes typed commands, one a line:
//   click NAME, type NAME TEXT, pause, resume, wait SECONDS, screen, push TITLE BODY, quit
// (quit also at the end of input). Log lines go to standard output.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public class player {
	Stopwatch clock_ = Stopwatch.StartNew();
	double last_;

	public player() {
		string dir = Path.Combine(AppContext.BaseDirectory, "Scenes");
		engine_loop.start(Path.Combine(dir, "intro.layout"), Path.Combine(dir, "login.layout"));
	}

	public static void Main(string[] args) {
		player p = new player();
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.Add("quit");
		}) { IsBackground = true }.Start();
		while (true) {
			string line;
			if (lines.TryTake(out line, 15)) {
				if (!p.command(line)) break;
			}
			else p.step();
		}
	}

	/// <summary>One frame, with the real time since the last one (at most a third of a second, as
	/// in Unity).</summary>
	public void step() {
		double now = clock_.Elapsed.TotalSeconds;
		float dt = (float)Math.Min(now - last_, 1.0 / 3);
		last_ = now;
		engine_loop.frame(dt);
	}

	public void wait(double seconds) {
		double end = clock_.Elapsed.TotalSeconds + seconds;
		while (clock_.Elapsed.TotalSeconds < end) {
			step();
			Thread.Sleep(10);
		}
	}

	/// <summary>Runs one typed command; false once the player quits.</summary>
	public bool command(string line) {
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words.Length == 0 ? "" : words[0]) {
		case "": break;
		case "click": click(arg); break;
		case "type": type(arg); break;
		case "pause": engine_loop.pause(true); break;
		case "resume": engine_loop.pause(false); last_ = clock_.Elapsed.TotalSeconds; break;
		case "wait": wait(double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
		case "screen": screen(); break;
		case "push":
			string[] parts = arg.Split(new[] { ' ' }, 2);
			Firebase.Messaging.FirebaseMessaging.deliver(parts[0], parts.Length > 1 ? parts[1] : "");
			break;
		case "quit":
			engine_loop.quit();
			return false;
		default: Console.WriteLine("> unknown command: " + line); break;
		}
		return true;
	}

	void click(string name) {
		GameObject go = GameObject.Find(name);
		UIButton button = go == null ? null : go.GetComponent<UIButton>();
		if (button == null) Console.WriteLine("> no button: " + name);
		else if (!button.isEnabled) Console.WriteLine("> disabled: " + name);
		else EventDelegate.Execute(button.onClick);
	}

	void type(string arg) {
		string[] parts = arg.Split(new[] { ' ' }, 2);
		GameObject go = GameObject.Find(parts[0]);
		UIInput input = go == null ? null : go.GetComponent<UIInput>();
		if (input == null) {
			Console.WriteLine("> no input: " + parts[0]);
			return;
		}
		input.value = parts.Length > 1 ? parts[1] : "";
		EventDelegate.Execute(input.onSubmit);
	}

	void screen() {
		foreach (GameObject go in engine_loop.all_objects()) {
			UILabel label = go.GetComponent<UILabel>();
			if (label == null || !go.activeInHierarchy) continue;
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			Console.WriteLine("> " + path + ": " + label.text);
		}
	}
}
