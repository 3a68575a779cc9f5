/*
 * Turns typed lines into player actions on the running game. Launch sets the keyboard flag on each
 * character prefab, loads the scene and runs one frame. Do splits a line, and Read picks the
 * action by its first word, finding targets by name through Named and refusing taps and presses
 * unless OnScreen accepts them. Every command except wait, look and an unknown word ends with one
 * frame, so scripts react before the next line is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One run of the game: loads the scene and turns typed lines into what a player does on the
/// device (tap, hold, release, key, axis), lets time pass (wait), reports physics contacts
/// (contact, part) and prints what the screen shows (look).
/// </summary>
public class Session
{
	const string Usage = "lines: tap NAME | hold NAME | release NAME | key CODE | axis NAME VALUE | wait SECONDS | contact NAME OTHER [SPEED] | part NAME OTHER | look";

	static bool prefabsRegistered;

	readonly TextWriter output;
	/// <summary>
	/// Counts the audio events already reported; Launch and Look update it so each look lists only
	/// sounds posted since.
	/// </summary>
	int soundsSeen;

	public Session(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>Starts the game as a scene load does, then runs its first frame.</summary>
	public void Launch(string deviceModel = "", bool useIPhoneXLayout = false, bool useKeyboard = false)
	{
		if (!prefabsRegistered)
		{
			Prefabs.Register();
			prefabsRegistered = true;
		}
		// Both prefabs of each character, NAME and NAME2, get the flag before the scene loads.
		foreach (string name in Prefabs.CharacterNames)
		{
			Resources.Load<GameObject>("Characters/" + name).GetComponent<CharacterController>().useKeyboard = useKeyboard;
			Resources.Load<GameObject>("Characters/" + name + "2").GetComponent<CharacterController>().useKeyboard = useKeyboard;
		}
		soundsSeen = Fabric.EventManager.Instance.postedEvents.Count;
		EngineLoop.LoadScene(() => Scene.Create(deviceModel, useIPhoneXLayout));
		// Start runs only inside a frame, so this frame starts the scene's scripts before the
		// first command.
		EngineLoop.Frame();
	}

	/// <summary>Runs one typed line. Every line but wait and look takes one frame.</summary>
	public void Do(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		// rest keeps inner spaces, so "tap  Play Button" targets "Play Button".
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try
		{
			// A bad number, an unknown key name or a missing axis word is caught below: the usage
			// line is printed and no frame runs.
			Read(words, rest);
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			output.WriteLine(Usage);
		}
	}

	void Read(string[] words, string rest)
	{
		switch (words[0])
		{
			case "tap":
				Tap(rest);
				break;
			case "hold":
			case "release":
				Press(rest, words[0] == "hold");
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				break;
			case "axis":
				Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
				break;
			case "wait":
				// wait adds no extra frame: at 60 frames per second, wait 0.5 runs 30 frames.
				EngineLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				return;
			case "contact":
			case "part":
				Contact(words);
				break;
			case "look":
				Look();
				return;
			default:
				output.WriteLine(Usage);
				return;
		}
		// This frame also runs after a not-on-screen message, so a refused tap still costs a
		// frame.
		EngineLoop.Frame();
	}

	void Tap(string name)
	{
		Button button = Named<Button>(name);
		if (button == null || !OnScreen(button.gameObject))
		{
			output.WriteLine(name + " is not on screen");
			return;
		}
		// The warning does not stop the click.
		if (!button.interactable)
		{
			output.WriteLine(name + " cannot be tapped now");
		}
		button.OnPointerClick(new PointerEventData(EventSystem.current));
	}

	void Press(string name, bool down)
	{
		EventTrigger trigger = Named<EventTrigger>(name);
		if (trigger == null || !trigger.enabled || !OnScreen(trigger.gameObject))
		{
			output.WriteLine(name + " is not on screen");
			return;
		}
		if (down)
		{
			trigger.OnPointerDown(new PointerEventData(EventSystem.current));
		}
		else
		{
			trigger.OnPointerUp(new PointerEventData(EventSystem.current));
		}
	}

	void Contact(string[] words)
	{
		Collider2D a = words.Length > 1 ? Named<Collider2D>(words[1]) : null;
		Collider2D b = words.Length > 2 ? Named<Collider2D>(words[2]) : null;
		if (a == null || b == null)
		{
			output.WriteLine(words[0] + " needs two objects with colliders in the scene");
			return;
		}
		if (words[0] == "part")
		{
			if (!Physics2D.Part(a, b))
			{
				output.WriteLine(words[1] + " and " + words[2] + " do not touch");
			}
			return;
		}
		float speed = words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 0f;
		Physics2D.Contact(a, b, speed);
	}

	/// <summary>The component T on the object of that name or path, an active one first.</summary>
	static T Named<T>(string name) where T : Component
	{
		// Find reads the name as a path and returns only active objects. If that fails, any scene
		// object with exactly this name is taken, active ones first.
		GameObject found = GameObject.Find(name);
		if (found != null && found.GetComponent<T>() != null)
		{
			return found.GetComponent<T>();
		}
		return EngineLoop.SceneObjects()
			.Where(o => o.name == name && o.GetComponent<T>() != null)
			.OrderBy(o => o.activeInHierarchy ? 0 : 1)
			.Select(o => o.GetComponent<T>())
			.FirstOrDefault();
	}

	static bool OnScreen(GameObject go)
	{
		// Only the position point is tested, in screen pixels, with the edges included: at width
		// 1080, x = 1080 is on screen and 1081 is not.
		Vector3 p = go.transform.position;
		return go.activeInHierarchy && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
	}

	void Look()
	{
		List<GameObject> objects = EngineLoop.SceneObjects().ToList();
		output.WriteLine("-- at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s, time scale " + Time.timeScale);
		// Text under a RectTransform must be on screen, while other Text only needs to be active;
		// empty texts are dropped.
		List<string> texts = objects
			.Where(o => o.GetComponent<Text>() != null && o.GetComponent<Text>().text != string.Empty && (o.transform is RectTransform ? OnScreen(o) : o.activeInHierarchy))
			.Select(o => o.name + ": \"" + o.GetComponent<Text>().text.Replace("\n", " ") + "\"")
			.ToList();
		output.WriteLine("texts: " + string.Join(" | ", texts));
		List<string> buttons = objects
			.Where(o => o.GetComponent<Button>() != null && OnScreen(o))
			.Select(o => o.GetComponent<Button>().interactable ? o.name : o.name + " (cannot be tapped)")
			.ToList();
		output.WriteLine("buttons: " + string.Join(", ", buttons));
		GameManager gameManager = UnityEngine.Object.FindObjectOfType<GameManager>();
		// A matchLevel of 0 is shown as stage 1.
		if (gameManager != null && gameManager.character1 != null)
		{
			output.WriteLine("score: " + gameManager.scoreTextP1.text + " - " + gameManager.scoreTextP2.text
				+ ", stage " + (Toolbox.Instance.playerDataObject.matchLevel + 1)
				+ ", in the arena: " + string.Join(", ", new[] { gameManager.character1, gameManager.character2, gameManager.ball }
					.Concat(gameManager.extraCharacters2 ?? new GameObject[0]).Where(o => o != null).Select(o => o.name)));
		}
		List<string> sounds = Fabric.EventManager.Instance.postedEvents;
		// A sound posted three times since the last look is listed once.
		output.WriteLine("sounds: " + string.Join(", ", sounds.Skip(soundsSeen).Distinct()));
		soundsSeen = sounds.Count;
	}
}
