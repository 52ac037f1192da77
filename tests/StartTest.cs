/*
 * Printing the title scene shows its StageData and Title objects, and a second later the ui scene
 * has loaded.
 */
using Xunit;

public class StartTest
{
	[Fact]
	public void TitleLoadsTheWorldMap()
	{
		string output = new PlayRun().Play("print\nwait 1\nprint\nquit\n");
		Assert.Contains("scene title\nStageData\nTitle\n", output);
		Assert.Contains("scene ui\n", output);
	}
}
