using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test's world: a fresh engine and data folder pointed at this machine, the player at its
/// login screen, and the server stand-in when asked for. Client and server log into one transcript.
/// </summary>
public class world : IDisposable {
	public player player;
	public server server;
	public string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	StringWriter log_ = new StringWriter();
	TextWriter synced_log_;
	TextWriter out_ = Console.Out;

	public world(bool with_server = true, uint min_version = 0, ushort ping = 5) {
		// Pool threads log too: writes and reads take the synchronized writer's lock.
		synced_log_ = TextWriter.Synchronized(log_);
		Console.SetOut(synced_log_);
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		File.WriteAllText(file("ip.txt"), "127.0.0.1");
		engine_loop.reset();
		if (with_server) server = new server(10041, min_version, ping);
		start();
	}

	public string log { get { lock (synced_log_) return log_.ToString(); } }
	public string file(string name) { return Path.Combine(dir, name); }
	public int count(string text) { return log.Split('\n').Count(l => l.Contains(text)); }

	/// <summary>The player starts and runs to its login screen.</summary>
	public void start() {
		player = new player();
		until(() => GameObject.Find("btnip") != null);
	}

	/// <summary>The player quits: its objects and the stand-ins' state are gone.</summary>
	public void stop() {
		engine_loop.quit();
		Thread.Sleep(100);
		engine_loop.reset();
	}

	/// <summary>The player quits and starts again, as a user restarts the game.</summary>
	public void restart() {
		stop();
		start();
	}

	/// <summary>Runs frames in real time until the condition holds.</summary>
	public void until(Func<bool> condition, double seconds = 10) {
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition()) {
			Assert.True(DateTime.Now < end, "timed out; log:\n" + log);
			player.step();
			Thread.Sleep(5);
		}
	}

	public void run(params string[] commands) {
		foreach (string c in commands) player.command(c);
	}

	public string text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
	public bool enabled(string name) { return GameObject.Find(name).GetComponent<UIButton>().isEnabled; }

	public void login(string button = "btn_guest") {
		int before = count("recv C_MSG_LOBBY_START");
		run("click " + button);
		until(() => count("recv C_MSG_LOBBY_START") > before);
	}

	public void Dispose() {
		if (server != null) server.stop();
		stop();
		Console.SetOut(out_);
		Directory.Delete(dir, true);
	}
}
