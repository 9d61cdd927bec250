/*
 * Plays space-separated frames and checks the output line for the last frame.
 */
using Xunit;

public class movePlayerTests {
	[Theory]
	[InlineData ("", "myPlayer green at <0, 0, 0> turned 0 [animPar, 0] camera True")]
	[InlineData ("W+LeftShift", "<0, 0, 0.19999999> turned 0 [animPar, 2]")]
	[InlineData ("S+D", "<0, 0, -0.12> turned 1.1999999 [animPar, 1]")]
	[InlineData ("Space Space", "<0, 0.3944, 0>")]
	[InlineData ("hit X", "health 1 bullets 1")]
	[InlineData ("X hit hit", "health 0.9 bullets 0")]
	public void Play (string frames, string expected) {
		// Every output line ends with a newline, so index ^2 is the last frame's line.
		Assert.Contains (expected, Program.Play (frames.Split (' ')).Split ('\n')[^2]);
	}
}
