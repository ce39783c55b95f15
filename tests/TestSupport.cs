/*
 * Support for the game's tests: it finds the repository root, restores shared static game state,
 * advances the engine by frames and captures console output. It also runs a local python3
 * http.server for network tests. Clean gives each test a reset engine and a fresh temporary
 * persistent data path, and restores the static values snapshotted when TestSupport first loads.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestSupport
{
	public static readonly string Repo = Up(AppContext.BaseDirectory);
	/// <summary>
	/// Walks up parent directories until one contains Game.slnx.
	/// </summary>
	static string Up(string d) { while (!File.Exists(Path.Combine(d, "Game.slnx"))) d = Path.GetDirectoryName(d); return d; }

	// Static game state that outlives a scene, as it was before the first test (dictionaries by content).
	static readonly (FieldInfo f, object v)[] statics = new[] { typeof(GBNHZinit), typeof(GBNHZshow), typeof(LANRIDORCloud),
		typeof(LANRIDOREventManager), typeof(AFConfigData), typeof(Heyzap.HZInterstitialAd), typeof(Heyzap.HZIncentivizedAd), typeof(Adman.AdmanConst) }
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral)
		.Select(f => (f, f.GetValue(null) is IDictionary d ? Activator.CreateInstance(d.GetType(), d) : f.GetValue(null))).ToArray();

	public static void Clean()
	{
		Engine.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game").FullName;
		// Dictionaries are refilled in place so other holders of the same instance see the
		// restored content; readonly fields are skipped.
		foreach (var (f, v) in statics)
			if (v is IDictionary d) { var now = (IDictionary)f.GetValue(null); now.Clear(); foreach (DictionaryEntry e in d) now[e.Key] = e.Value; }
			else if (!f.IsInitOnly) f.SetValue(null, v);
	}

	public static void Frames(float seconds, float dt = Host.Step)
	{
		// Frame count is rounded, e.g. 1 s at dt 0.02 gives 50 frames.
		for (int i = (int)Math.Round(seconds / dt); i > 0; i--) Engine.Frame(dt);
	}

	// Runs frames until done (network answers arrive in wall-clock time), at most 10 s.
	public static bool Until(Func<bool> done, float dt = Host.Step)
	{
		// The 2 ms sleep lets wall-clock time pass; a false result means the 10 s ran out.
		for (var w = Stopwatch.StartNew(); !done() && w.Elapsed.TotalSeconds < 10; Thread.Sleep(2)) Engine.Frame(dt);
		return done();
	}

	public static string Capture(Action a)
	{
		var o = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		// The original writer is restored even if the action throws.
		try { a(); } finally { Console.SetOut(o); }
		return w.ToString();
	}

	public static void Set(object o, string field, object v) { o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, v); }
}

// python3's http.server on 127.0.0.1 (stubs/www on 8080 by default); a server already answering there is reused.
public sealed class WebServer : IDisposable
{
	static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(1) };
	readonly Process p;

	public WebServer() : this(8080, Path.Combine(TestSupport.Repo, "stubs", "www")) { }

	internal WebServer(int port, string dir)
	{
		string url = "http://127.0.0.1:" + port + "/";
		// When reusing a server, p stays null, so Dispose leaves it running.
		if (Answers(url)) return;
		var si = new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + dir + "\"") { RedirectStandardOutput = true, RedirectStandardError = true };
		p = Process.Start(si);
		// Both streams are drained and discarded so the redirected pipes cannot fill and stall the
		// server.
		p.OutputDataReceived += (s, e) => { };
		p.ErrorDataReceived += (s, e) => { };
		p.BeginOutputReadLine();
		p.BeginErrorReadLine();
		// Polls up to 100 times at 100 ms, then continues silently.
		for (int i = 0; i < 100 && !Answers(url); i++) Thread.Sleep(100);
	}

	static bool Answers(string url)
	{
		// Any HTTP response counts, even an error status; only exceptions such as refusal or the 1
		// s timeout give false.
		try { using (var r = http.GetAsync(url).Result) return true; } catch { return false; }
	}

	public void Dispose()
	{
		if (p == null) return;
		p.Kill();
		p.WaitForExit();
	}
}
