/*
 * Test helpers: each Open rewrites PlayerPrefs.txt with only the given key=value lines before
 * loading the scene, and each Act fails the test if an action is refused. Tests run one at a time
 * because they share that file and Example's static state.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes as a user would: saved prefs, then key releases and button presses.</summary>
static class Play
{
	public static void Open(string scene, params string[] prefs)
	{
		File.WriteAllLines("PlayerPrefs.txt", prefs);
		Example.Open(scene);
	}

	public static void Act(params string[] actions)
	{
		foreach (string action in actions) Assert.True(Example.Act(action), action);
	}

	public static void Repeat(int times, string action)
	{
		for (int i = 0; i < times; i++) Act(action);
	}

	public static string Car { get { return Example.Preview().name.Replace("(Clone)", ""); } }

	public static string Panels { get { return Example.Show().Split('\n')[0]; } }

	public static string Tracks { get { return string.Join(" ", Example.Show().Split('\n').Where(line => line.StartsWith("track: "))); } }
}
