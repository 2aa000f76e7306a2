// The start: a short console program that does the engine's part. It starts the platform server
// stand-in and points the client at it, builds the scenes that the scripts look up, reads player
// input lines from standard input, runs frames and prints what the scripts log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each Host builds a fresh engine world against its own PlatformServer. Scenes come from Build,
/// which Engine.LoadScene calls for the first scene and for every later Application.LoadLevel.
/// </summary>
public sealed class Host : IDisposable
{
	/// <summary>
	/// Only the web player gets this as Application.srcValue; the editor gets an empty address.
	/// </summary>
	public const string WebPage = "http://localhost/area44/area44.unity3d?platform=facebook";
	public readonly PlatformServer server = new PlatformServer();
	/// <summary>
	/// Set by the first Build, so the drClient object is created once per host, however many scenes
	/// load.
	/// </summary>
	private bool clientBuilt;

	/// <summary>A web player on its page, whose player is signed in, or the editor, which signs in with
	/// the test account.</summary>
	public Host(RuntimePlatform platform = RuntimePlatform.WindowsWebPlayer)
	{
		// Clears objects, coroutines, clock, input and GUI state left by an earlier host before
		// anything is built.
		Engine.Reset();
		Application.platform = platform;
		Application.srcValue = platform == RuntimePlatform.WindowsWebPlayer ? WebPage : "";
		// Without a page session, the server's signed-in user stays unset, and routes that need it
		// answer "Not signed in" until a sign-in succeeds.
		if (platform == RuntimePlatform.WindowsWebPlayer) server.OpenPageSession();
		// BuildUrl puts drClient.apiUrl in front of every route, so this must point at the local
		// server before the first scene wakes its scripts.
		drClient.apiUrl = server.ApiUrl;
		// Scenes looks these names up with NameToLayer, which gives -1 for a name that is not in
		// the table, so they must be set before the scene is built.
		LayerMask.layerNames[8] = "board";
		LayerMask.layerNames[9] = "marble";
		// LoadScene calls sceneBuilder, so the builder must be registered before the welcome scene
		// loads.
		Engine.sceneBuilder = Build;
		Engine.LoadScene("welcome");
	}

	public void Dispose() { server.Dispose(); }

	public static void Main(string[] args)
	{
		// Keeps number parsing and printing, such as "0.0" rotations and vector positions,
		// independent of the machine's culture.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		// Only a first argument of exactly "editor" picks the editor; anything else, or nothing,
		// gives the web player.
		RuntimePlatform platform = args.Length > 0 && args[0] == "editor" ? RuntimePlatform.WindowsEditor : RuntimePlatform.WindowsWebPlayer;
		using (Host host = new Host(platform))
		{
			string line;
			while ((line = System.Console.In.ReadLine()) != null) host.Execute(line);
		}
	}

	/// <summary>One input line: wait SECONDS, mouse DX DY, click, key NAME, button LABEL,
	/// enter|exit|down|up OBJECT, show [OBJECT], matrix.</summary>
	public void Execute(string line)
	{
		// Splits off only the command word. For example, "button Play Again" gives "button" and
		// "Play Again".
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		// A blank line is not echoed and runs no frame.
		if (words[0] == "") return;
		System.Console.WriteLine("> " + line.Trim());
		switch (words[0])
		{
			case "wait":
				// Runs seconds ÷ frameLength frames, rounded. For example, "wait 1" at 0.02 runs
				// 50 Steps. It returns at once, so no extra frame is added below.
				for (int i = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Engine.frameLength); i > 0; i--) Engine.Step();
				return;
			case "mouse":
				string[] delta = rest.Split(' ');
				Engine.MoveMouse(float.Parse(delta[0], CultureInfo.InvariantCulture), float.Parse(delta[1], CultureInfo.InvariantCulture));
				break;
			case "click":
				Engine.PressKey(KeyCode.Mouse0);
				break;
			case "key":
				Engine.PressKey(Enum.Parse<KeyCode>(rest));
				break;
			case "button":
				Engine.PressButton(rest);
				break;
			// "enter" becomes "OnMouseEnter", "down" becomes "OnMouseDown", and so on. The message
			// goes to every component of the object.
			case "enter": case "exit": case "down": case "up":
				GameObject target = GameObject.Find(rest);
				if (target == null) { System.Console.WriteLine("no object " + rest); return; }
				Engine.SendMessage(target, "OnMouse" + char.ToUpper(words[0][0]) + words[0].Substring(1));
				break;
			case "show":
				// With a name, prints that object and its children. Without one, prints what the
				// last GUI pass drew and every object with a GUIText or GUITexture.
				if (rest != "") Show(GameObject.Find(rest), rest, "");
				else
				{
					foreach (string item in Engine.Drawn) System.Console.WriteLine(item);
					foreach (GameObject g in Engine.Objects.Where(g => g.guiText || g.guiTexture)) Show(g, g.name, "");
				}
				return;
			// Uses the first object that has a GameInit component.
			case "matrix":
				((GameInit)Engine.Objects.Select(g => g.GetComponent("GameInit")).First(c => c)).print_matrix();
				return;
			default:
				System.Console.WriteLine("unknown command " + words[0]);
				return;
		}
		// Input and the pressed button are cleared at the end of each Step, so each input command
		// runs exactly one frame, which sees it.
		Engine.Step();
	}

	/// <summary>
	/// Prints one line per object and recurses into children, two spaces deeper per level. The name
	/// is used only in the "no object" message.
	/// </summary>
	private static void Show(GameObject g, string name, string indent)
	{
		if (g == null) { System.Console.WriteLine("no object " + name); return; }
		List<string> parts = new List<string> { "position " + g.transform.position };
		// Only the y angle is printed, and only when it is not zero.
		if (g.transform.eulerAngles.y != 0) parts.Add("rotation " + g.transform.eulerAngles.y.ToString("0.0"));
		if (g.renderer) parts.Add("renderer " + (g.renderer.enabled ? "on " : "off ") + g.renderer.material.color);
		if (g.audio) parts.Add("audio " + (g.audio.clip ? g.audio.clip.name : "none") + (g.audio.isPlaying ? " playing" : " stopped"));
		if (g.animation) parts.Add("animation " + (g.animation.playing ?? "none"));
		if (g.guiText) parts.Add("text \"" + g.guiText.text + "\"");
		if (g.guiTexture) parts.Add(g.guiTexture.enabled ? "shown" : "hidden");
		System.Console.WriteLine(indent + g.name + ": " + string.Join(", ", parts));
		for (int i = 0; i < g.transform.childCount; i++) Show(g.transform.GetChild(i).gameObject, "", indent + "  ");
	}

	/// <summary>
	/// LoadScene wakes the new components only after this returns, so the drClient fields set below
	/// are in place before its Main and Awake run.
	/// </summary>
	private void Build(string scene)
	{
		if (scene == "welcome") Scenes.Welcome();
		else if (scene == "area44") Scenes.Area44();
		if (clientBuilt) return;
		clientBuilt = true;
		drClient client = new GameObject("drClient").AddComponent<drClient>();
		client.solvoBexVersionId = (int)server.Seed["game"]["versionId"];
		client.solvoBexVersionSecretKey = (string)server.Seed["game"]["secretKey"];
		client.testUsername = (string)server.Seed["accounts"][0]["username"];
		client.testPassword = (string)server.Seed["accounts"][0]["password"];
	}
}
