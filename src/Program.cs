/*
 * The host: stands where the engine would load the boot scene. It registers the scenes, boots, and
 * then runs the player's commands from standard input, one a line, on the engine's simulated clock.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	public const string USAGE = "commands: tap | hold S | wait S | click NAME | type TEXT | back | leave | look | quit";

	/// <summary>
	/// Reads one command a line until standard input ends or Engine.QuitRequested turns true,
	/// printing only non-empty results, then stops the engine and returns 0.
	/// </summary>
	public static int Main(string[] args)
	{
		Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string output = Run(line);
			if (output.Length > 0)
			{
				Console.WriteLine(output);
			}
		}
		Stop();
		return 0;
	}

	/// <summary>Registers the scenes and loads the boot scene, then lets the boot run.</summary>
	public static void Start()
	{
		Engine.RegisterScene(GameScene.BOOT, GameScene.BuildBoot);
		Engine.RegisterScene(GameScene.GAME, GameScene.BuildGame);
		Engine.LoadScene(GameScene.BOOT);
		// One simulated second lets the boot scene's startup run before the first command is read.
		Engine.Run(1f);
	}

	public static void Stop()
	{
		Engine.Quit();
	}

	/// <summary>Runs one command and returns what it prints.</summary>
	public static string Run(string line)
	{
		// A null separator splits on whitespace into at most two parts, so "type hello world"
		// gives the argument "hello world" with its inner space kept.
		string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return string.Empty;
		}
		// Trimmed again, since the second part can still carry surrounding whitespace.
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		float seconds;
		switch (words[0])
		{
			case "tap":
				// Press and release fall on separate frames, so the game sees a down frame
				// followed by an up frame.
				Input.PressMouse();
				Engine.Step();
				Input.ReleaseMouse();
				Engine.Step();
				return string.Empty;
			case "hold":
				// Invariant culture makes "0.5" parse the same under any locale, and a number that
				// fails to parse breaks out to the usage text.
				if (!float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) break;
				Input.PressMouse();
				Engine.Run(seconds);
				Input.ReleaseMouse();
				Engine.Step();
				return string.Empty;
			case "wait":
				if (!float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) break;
				Engine.Run(seconds);
				return string.Empty;
			case "click":
				// A click with no name also falls through to the usage text.
				if (argument.Length == 0) break;
				return Click(argument);
			case "type":
				return TypeText(argument);
			case "back":
				Input.PressKey(KeyCode.Escape);
				Engine.Step();
				return string.Empty;
			case "leave":
				Engine.Leave();
				Engine.Step();
				Engine.Step();
				return string.Empty;
			case "look":
				return Look();
			case "quit":
				Application.Quit();
				return string.Empty;
		}
		// Reached by unknown commands and by hold, wait or click with a bad argument.
		return USAGE;
	}

	/// <summary>Touches the active UI object of that name, the way its own input code would hear it.</summary>
	public static string Click(string name)
	{
		// Only the first active object with that exact name, in AllObjects order, is clicked, so
		// of several objects sharing a name only one is reached.
		GameObject target = Engine.AllObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		if (target == null)
		{
			return "nothing active is called " + name;
		}
		tk2dUIItem item = target.GetComponent<tk2dUIItem>();
		UIButton button = target.GetComponent<UIButton>();
		UIToggle toggle = target.GetComponent<UIToggle>();
		// The first matching component wins, in the order tk2dUIItem, UIButton, UIToggle. An
		// object with none of them gets an OnClick message that need not be handled.
		if (item != null) item.SimulateClick();
		else if (button != null) button.SimulateClick();
		else if (toggle != null) toggle.SimulateClick();
		else target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Step();
		return string.Empty;
	}

	/// <summary>Types the text into the active text box that takes input, as the on-screen keyboard would.</summary>
	public static string TypeText(string text)
	{
		// A box whose collider is disabled is skipped, so an input locked the way
		// LeaderboardSearch locks its box cannot be typed into.
		UIInput input = Engine.AllObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<UIInput>())
			.FirstOrDefault(i => i != null && i.enabled && (i.GetComponent<Collider>() == null || i.GetComponent<Collider>().enabled));
		if (input == null)
		{
			return "nothing takes text now";
		}
		// The text replaces the box's value outright, so an empty argument leaves the box empty.
		input.value = text;
		Engine.Step();
		return string.Empty;
	}

	/// <summary>The screen as text.</summary>
	public static string Look()
	{
		StringBuilder text = new StringBuilder();
		Interface ui = Interface.Instance;
		if (ui != null)
		{
			text.AppendLine(string.Format("state: {0}  score: {1}  gems: {2}  high score: {3}", ui.CurrentGameState, ui.Score, ui.GemScore, ui.HighScore));
		}
		AppendPlayer(text, "goat", LocalPlayer.Instance);
		AppendPlayer(text, "ghost", UnityEngine.Object.FindObjectOfType<GhostPlayer>());
		foreach (GameObject go in Engine.AllObjects.Where(g => g.activeInHierarchy))
		{
			UIPopup popup = go.GetComponent<UIPopup>();
			// UIItemsMenu popups are left out of the popup lines.
			if (popup != null && !(popup is UIItemsMenu)) text.AppendLine("popup: " + go.name);
			UILabel label = go.GetComponent<UILabel>();
			// Only visible, non-empty labels are listed, with line breaks turned into spaces so
			// each label takes one line.
			if (label != null && label.enabled && (label.GetComponent<Renderer>() == null || label.GetComponent<Renderer>().enabled) && !string.IsNullOrEmpty(label.text)) text.AppendLine("label " + go.name + ": " + label.text.Replace("\n", " "));
			UIInput input = go.GetComponent<UIInput>();
			if (input != null) text.AppendLine("input " + go.name + ": " + input.value);
			tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
			if (mesh != null && !string.IsNullOrEmpty(mesh.text)) text.AppendLine("text " + (go.transform.parent != null ? go.transform.parent.name + " " : "") + go.name + ": " + mesh.text);
			if (go.GetComponent<Warning>() != null) text.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "warning: a missile at y {0:F1}", go.transform.Find("Icon").position.y));
			if (go.GetComponent<tk2dUIItem>() != null || go.GetComponent<UIButton>() != null || go.GetComponent<UIToggle>() != null)
				text.AppendLine("button: " + go.name);
		}
		string playing = string.Join(", ", Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.isPlaying && a.loop).Select(a => a.clip.name));
		// Played sounds are listed from index _heard on, so each look shows only what played since
		// the previous look. With 5 played, the first look lists all 5 and the next starts at the
		// sixth.
		text.AppendLine("sound: " + (AudioListener.volume > 0 ? "on" : "off") + "  looping: " + playing + "  played: " + string.Join(", ", AudioSource.Played.Skip(_heard)));
		_heard = AudioSource.Played.Count;
		return text.ToString().TrimEnd();
	}

	// the goat, or the ghost of a challenge, as the screen shows it
	private static void AppendPlayer(StringBuilder text, string who, Player player)
	{
		if (player != null)
		{
			Vector3 p = player.transform.position;
			// Invariant culture and F1 give one decimal with a point, so an x of 12.345 prints as
			// 12.3 in every locale.
			text.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: x {1:F1} y {2:F1}  {3}{4}  power-up: {5}",
				who, p.x, p.y, player.CurrentPlayerState, player.Grounded ? " grounded" : "", player.CurrentPowerUp));
		}
	}

	// the sounds played before the last look
	private static int _heard;
}
