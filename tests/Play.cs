using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the game from the start, with its own PlayerPrefs file: what it printed is in Out.
public class Play
{
	public readonly List<string> Out = new List<string>();
	public readonly GameStart Start;

	public Play(int seed = 0)
	{
		Random.seed = seed;
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "cardriving-tests.prefs");
		File.Delete(PlayerPrefs.path);
		Start = new GameStart(Out.Add);
	}

	public Play Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Start.Run(line);
		}
		return this;
	}

	public bool Shows(string line)
	{
		return Out.Contains(line);
	}
}
