using System;
using UnityEngine;

/// <summary>
/// Starts the game: `dotnet run --project host [--screen WIDTHxHEIGHT] [--model DEVICE] [--iphonex] [--keyboard]`,
/// then one line at a time from standard input until it ends.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string deviceModel = string.Empty;
		bool useIPhoneXLayout = false;
		bool useKeyboard = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--screen" && i + 1 < args.Length)
			{
				string[] size = args[++i].Split('x');
				Screen.width = int.Parse(size[0]);
				Screen.height = int.Parse(size[1]);
			}
			else if (args[i] == "--model" && i + 1 < args.Length)
			{
				// What the Toolbox's inspector sets as debugDeviceModel; a release build reads the device's own.
				deviceModel = args[++i];
			}
			else if (args[i] == "--iphonex")
			{
				useIPhoneXLayout = true;
			}
			else if (args[i] == "--keyboard")
			{
				// What the fighter prefabs' inspector sets as useKeyboard.
				useKeyboard = true;
			}
		}
		Session session = new Session(Console.Out);
		session.Launch(deviceModel, useIPhoneXLayout, useKeyboard);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			session.Do(line);
		}
	}
}
