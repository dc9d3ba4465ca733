/*
 * Checks the title as first shown from empty files: zoomed out to size 22, theme music, logo, play
 * text, 38 pieces to go and a count of 0/4.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void TitleZoomsInWithMusicLogoButtonsAndProgress ()
	{
		Play.ToTitle ();
		string screen = Play.Screen ();
		Assert.Contains ("camera: size 22.00", screen);
		Assert.Contains ("sound: theme", screen);
		Assert.Contains ("GroupTitle/Logo: sprite logo at", screen);
		Assert.Contains ("UnityTextPlay: text \"PLAY GAME\"", screen);
		Assert.Contains ("UnityTextProgress: text \"38 MORE PUZZLE PIECES\"", screen);
		Assert.Contains ("PuzzleCountText: text \"0/4\"", screen);
		Assert.Empty (Engine.errors);
	}
}
