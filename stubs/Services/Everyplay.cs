// Stand-in for the Everyplay replay SDK: keeps the recording state; Show opens the replay viewer
// and closes it again, raising WasClosed.
using System;

public static class Everyplay
{
	public static event Action WasClosed;

	public static bool IsRecording { get; private set; }
	public static bool IsPaused { get; private set; }

	public static void StartRecording()
	{
		IsRecording = true;
		IsPaused = false;
	}

	public static void StopRecording()
	{
		IsRecording = false;
		IsPaused = false;
	}

	public static void PauseRecording()
	{
		IsPaused = true;
	}

	public static void ResumeRecording()
	{
		IsPaused = false;
	}

	public static void PlayLastRecording()
	{
		Console.WriteLine("Everyplay: playing the last recording");
	}

	public static void Show()
	{
		Console.WriteLine("Everyplay: viewer opened");
		Console.WriteLine("Everyplay: viewer closed");
		if (WasClosed != null)
		{
			WasClosed();
		}
	}
}
