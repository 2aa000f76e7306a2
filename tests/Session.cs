using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the host as a new process would start it, with what it prints.</summary>
public sealed class Session : IDisposable
{
	public readonly Host host;
	private readonly StringWriter output = new StringWriter();
	private readonly TextWriter console = System.Console.Out;

	public Session(RuntimePlatform platform = RuntimePlatform.WindowsWebPlayer)
	{
		drClient.isReady = drClient.failedToInitialize = false;
		drClient.appPlatform = "solvobex";
		drStorefront.successfulTransaction = false;
		System.Console.SetOut(output);
		host = new Host(platform);
	}

	public string Log { get { return output.ToString(); } }

	/// <summary>Runs input lines; gives what they printed.</summary>
	public string Run(params string[] lines)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string line in lines) host.Execute(line);
		return output.ToString().Substring(start);
	}

	public void Until(Func<bool> condition, int frames = 3000)
	{
		while (!condition() && frames-- > 0) Engine.Step();
		Assert.True(condition(), "timed out");
	}

	public void Ready() { Until(() => drClient.isReady); }

	/// <summary>Runs a client call as a script would, to its end.</summary>
	public string Await(IEnumerator routine)
	{
		int start = output.GetStringBuilder().Length;
		bool done = false;
		drClient.Util.StartCoroutine(Wrap(routine, () => done = true));
		Until(() => done);
		return output.ToString().Substring(start);
	}

	private static IEnumerator Wrap(IEnumerator routine, Action done)
	{
		yield return drClient.Util.StartCoroutine(routine);
		done();
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }
	public static T Script<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

	/// <summary>Mouse lines that fly the saucer over a point (the saucer moves 4 units a unit of mouse a frame).</summary>
	public static string FlyTo(Vector3 target)
	{
		Vector3 from = Find("saucer").transform.position;
		return "mouse " + (target.x - from.x) / 4 + " " + (target.z - from.z) / 4;
	}

	/// <summary>Flies over a cell and clicks.</summary>
	public string ClickCell(int row, int column)
	{
		return Run(FlyTo(Scenes.Cell(row, column)), "click");
	}

	/// <summary>NEW GAME, the client ready and the clock past the beams' four seconds, then the start alien.</summary>
	public void StartRound()
	{
		Run("button NEW GAME");
		Ready();
		Run("wait 4", FlyTo(Find("alien_start").transform.position), "click");
	}

	/// <summary>A legal jump from the matrix, or null when none is left.</summary>
	public static int[] FindJump()
	{
		int[,] m = GameInit.position_matrix;
		int[][] steps = { new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, -1 }, new[] { 0, 1 } };
		for (int r = 2; r <= 10; r++)
			for (int c = 2; c <= 10; c++)
				foreach (int[] s in steps)
					if (m[r, c] == 1 && m[r + s[0], c + s[1]] == 1 && m[r + 2 * s[0], c + 2 * s[1]] == 0)
						return new[] { r, c, r + 2 * s[0], c + 2 * s[1] };
		return null;
	}

	public void Jump(int[] move)
	{
		ClickCell(move[0], move[1]);
		ClickCell(move[2], move[3]);
		Run("wait 1");
	}

	public void PlayToEnd()
	{
		for (int[] move = FindJump(); move != null; move = FindJump()) Jump(move);
	}

	public static int Count(int value)
	{
		return Enumerable.Range(0, 169).Count(i => GameInit.position_matrix[i / 13, i % 13] == value);
	}

	public void Dispose()
	{
		System.Console.SetOut(console);
		host.Dispose();
	}
}
