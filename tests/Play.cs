using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the start as a player would: the scene, then typed commands; what it printed is kept.
static class Play
{
	static StringWriter output;

	public static void Start(string scene, params string[] commands)
	{
		output = new StringWriter();
		Console.SetOut(output);
		Program.Start(scene);
		Do(commands);
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands) Program.Command(command);
	}

	public static string Output { get { return output.ToString(); } }

	public static GameObject Find(string path) { return Engine.Find(path); }
	public static T Get<T>(string path) where T : class { return Engine.Find(path).GetComponent<T>(); }
}
