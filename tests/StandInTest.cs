using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's world is one static scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene, with save folders of its own.</summary>
public abstract class StandInTest : IDisposable
{
	readonly string m_Folder = Directory.CreateTempSubdirectory("standin").FullName;

	protected StandInTest()
	{
		StandIn.Reset();
		Application.persistentDataPath = Path.Combine(m_Folder, "persistent");
		Application.temporaryCachePath = Path.Combine(m_Folder, "cache");
	}

	public void Dispose() => Directory.Delete(m_Folder, true);

	protected static void Frames(int count, float deltaTime = 1f / 60f)
	{
		for (int i = 0; i < count; i++) StandIn.Step(deltaTime);
	}

	/// <summary>What the action prints: Debug.Log and Application.OpenURL print.</summary>
	protected static string Printed(Action action)
	{
		var printed = new StringWriter();
		var console = Console.Out;
		Console.SetOut(printed);
		try { action(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}
}
