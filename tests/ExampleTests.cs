/*
 * Runs Program.Main with console output captured, and checks its exit codes and printed lines for
 * the Google Play and Xbox paths and for rejected arguments.
 */
using System;
using System.IO;
using Xunit;

public class ExampleTests
{
	static (int, string) Run(params string[] args)
	{
		// Console is restored in finally, so a Main that throws does not leave later tests' output
		// captured.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			return (Program.Main(args), output.ToString());
		}
		finally
		{
			Console.SetOut(console);
		}
	}

	[Fact]
	public void ListsLevelsAndShowsTheLevelsLeaderboard()
	{
		(int code, string output) = Run("googleplay", "45000", "105");
		Assert.Equal(0, code);
		Assert.Contains("level 110 StoneAge-110 Maps/story/map110.tmx locked", output);
		Assert.Contains("last selected level: 105", output);
		Assert.Contains("world record: 38200", output);
		// Lower scores rank first: 38200, 41000, then 45000 puts Me third, and 38200 is the world
		// record.
		Assert.Contains("#3 Me 45:000 s", output);
		Assert.Contains("#2 Ann 41:000 s avatar 2x2", output);
		Assert.Contains("top friends:" + Environment.NewLine + "  no answer", Run("xbox", "45000").Item2);
	}

	[Fact]
	public void RefusesUnknownServiceScoreOrLevel()
	{
		Assert.NotEqual(0, Run("gamecenter", "45000").Item1);
		Assert.NotEqual(0, Run("steam", "fast").Item1);
		(int code, string output) = Run("steam", "45000", "999");
		Assert.NotEqual(0, code);
		Assert.Contains("no level 999", output);
	}
}
