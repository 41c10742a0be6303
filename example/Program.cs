// The start: plays the engine's part (frames, input) and builds the scenes, then takes typed clicks.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GameMetricsApi;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	public static MetricsServer server;
	public static TextAsset sequences;

	public static void Main(string[] args) {
		Setup();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--sequences") sequences = new TextAsset(File.ReadAllText(args[i + 1]));
			if (args[i] == "--survey") SessionInfo.instance.surveyUrl = args[i + 1];
			if (args[i] == "--support") SessionInfo.instance.supportEmail = args[i + 1];
		}
		string line;
		while (!Ended && (line = Console.ReadLine()) != null) {
			if (line.Trim() != "") Click(line.Trim());
		}
		RunUntil(() => Ended, 120);
		Console.WriteLine("Scene: " + Scene);
		foreach (var session in server.sessions) Console.WriteLine($"Session {session.Key}: {session.Value}");
		server.Stop();
	}

	public static string Scene => SceneManager.GetActiveScene().name;
	static bool Ended => Scene == "TitleScreen";

	// A fresh game: a new metrics server and session, no objects, an empty data folder, and the first
	// scene on its way.
	public static void Setup([CallerFilePath] string here = "") {
		server?.Stop();
		server = new MetricsServer(GlobalConsts.METRICS_SERVER_URL);
		server.Start();
		Engine.Reset();
		Resources.root = Path.Combine(Path.GetDirectoryName(here), "..", "src", "Resources");
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		SessionInfo.instance = new SessionInfo();
		SCAPI.personalityInstance = new API(GlobalConsts.METRICS_SERVER_URL + "personality/");
		SCAPI.aptitudeInstance = new API(GlobalConsts.METRICS_SERVER_URL + "aptitude/");
		sequences = null;
		Engine.builders["FocusGroupLevel"] = Scenes.FocusGroupLevel;
		Engine.builders["LevelSummary"] = Scenes.LevelSummary;
		SceneManager.LoadSceneAsync("FocusGroupLevel");
	}

	public static void RunUntil(Func<bool> done, float seconds) {
		for (float end = Time.time + seconds; !done() && Time.time < end;) Engine.Frame();
	}

	// The button on the active object of that name, if it can be clicked.
	public static Button Find(string name) {
		var button = Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name)?.GetComponent<Button>();
		return button != null && button.interactable ? button : null;
	}

	public static bool Click(string name) {
		if (name != "Escape") {
			var button = Await(name);
			Console.WriteLine(button == null ? $"> {name}: not clickable" : $"> {name}");
			button?.onClick.Invoke();
			return button != null;
		}
		RunUntil(() => false, 1);
		Input.Release(KeyCode.Escape);
		Engine.Frame();
		Screen.fullScreen = false;
		Console.WriteLine("> Escape");
		return true;
	}

	// Runs a second of game time, then until the button can be clicked, and shows the screen.
	public static Button Await(string name) {
		RunUntil(() => false, 1);
		RunUntil(() => Find(name) != null, 60);
		foreach (var shown in Engine.objects.Where(o => o.activeSelf)) {
			var parts = new[] { shown.GetComponent<TMP_Text>()?.text, shown.GetComponent<Image>()?.sprite?.name,
				shown.GetComponent<Button>() == null ? null : Find(shown.name) != null ? "[button]" : "[off]" };
			if (parts.Any(p => p != null)) Console.WriteLine($"  {shown.name}: {string.Join(" ", parts.Where(p => p != null))}");
		}
		return Find(name);
	}
}
