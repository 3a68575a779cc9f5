using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in is one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game through the host's scene, with its own save folder and the console
/// captured. A script's exception, which the engine logs and plays on past, fails the test unless
/// the test expects one.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly Session session;
	protected bool scriptErrorExpected;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveFolder);
		Console.SetOut(output);
		Screen.width = 1920;
		Screen.height = 1080;
		SystemInfo.deviceModel = "PC";
		Application.platform = RuntimePlatform.LinuxPlayer;
		UnityPurchasing.PayForPurchases = false;
		PlayGamesPlatform.Instance.bestScores.Clear();
		PlayGamesPlatform.Instance.achievementProgress.Clear();
		UnityEngine.Random.InitState(7);
		session = new Session(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Directory.Delete(saveFolder, true);
		Match error = Regex.Match(output.ToString(), @"^Error: \S+Exception.*$", RegexOptions.Multiline);
		Assert.False(error.Success && !scriptErrorExpected, error.Value);
	}

	protected void Launch(string deviceModel = "", bool useIPhoneXLayout = false, bool useKeyboard = false)
	{
		session.Launch(deviceModel, useIPhoneXLayout, useKeyboard);
	}

	/// <summary>Typed lines, as a player gives them to the host.</summary>
	protected void Do(params string[] lines)
	{
		foreach (string line in lines)
		{
			session.Do(line);
		}
	}

	protected static PlayerDataObject Player { get { return Toolbox.Instance.playerDataObject; } }

	protected static GameManager Game { get { return UnityEngine.Object.FindObjectOfType<GameManager>(); } }

	protected static MenuHandler Menu { get { return UnityEngine.Object.FindObjectOfType<MenuHandler>(); } }

	protected static GameObject Named(string name)
	{
		return EngineLoop.SceneObjects().FirstOrDefault(o => o.name == name);
	}

	/// <summary>The Fabric events posted from here on.</summary>
	protected static Func<List<string>> SoundsFromNow()
	{
		int start = Fabric.EventManager.Instance.postedEvents.Count;
		return () => Fabric.EventManager.Instance.postedEvents.Skip(start).ToList();
	}
}
