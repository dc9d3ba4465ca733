/*
 * Checks the screens outside a round: the splashes, the zoom-in ending, Arabic text shaping,
 * turning the title view by touch, the options, language choice, credits, and the rate and quit
 * buttons. Results are read from the printed screen, PlayerPrefs and engine flags.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ScreensTests
{
	[Fact]
	public void SplashShowsEachForTwoSecondsThenTheTitle ()
	{
		// Only the first splash shows at 1 second and only the second at 3 seconds. The title is
		// up by 10 seconds.
		Play.Start ("Loading");
		Play.Run ("wait 1");
		string screen = Play.Screen ();
		Assert.Contains ("SplashStudio: sprite splash-studio", screen);
		Assert.DoesNotContain ("SplashPublisher", screen);
		Play.Run ("wait 2");
		screen = Play.Screen ();
		Assert.Contains ("SplashPublisher: sprite splash-publisher", screen);
		Assert.DoesNotContain ("SplashStudio", screen);
		Play.Run ("wait 7");
		Assert.Contains ("UnityTextPlay: text \"PLAY GAME\"", Play.Screen ());
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void ZoomInGoesThroughStagesThenEndSpritesFadeInAndQuits ()
	{
		Play.Start ("ZoomIn");
		// A later stage replaces stage 1 by 25 seconds and the end sprites show by 50. Engine.quit
		// becomes true only between 50 and 60 seconds.
		Play.Run ("wait 5");
		Assert.Contains ("Stage1/MiddleObject: mesh", Play.Screen ());
		Play.Run ("wait 20");
		string screen = Play.Screen ();
		Assert.Matches ("Stage([2-9]|1[01])/BigPatchwork: mesh", screen);
		Assert.DoesNotContain ("Stage1/", screen);
		Assert.DoesNotContain ("EndCamera", screen);
		Play.Run ("wait 25");
		screen = Play.Screen ();
		Assert.Contains ("EndCamera/End4: sprite end-4 at", screen);
		Assert.False (Engine.quit);
		Play.Run ("wait 10");
		Assert.True (Engine.quit);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void ArabicExampleShowsArabicJoinedAndTurned ()
	{
		Play.Start ("ArabicExample");
		Play.Run ("wait 0.1");
		string screen = Play.Screen ();
		Assert.Contains ("Will appear correctly as:\\n123 ﻲﺑﺮﻋ ﺺﻧ ﺍﺬﻫ !ﻢﻟﺎﻌﻟﺎﺑ ﺎﺒﺣﺮﻣ\"", screen);
		Assert.Contains ("FixGUITextCS: text \"٢٠٢٤ ﻢْﻜُﻴْﻠَﻋَ ﻡُﻼَﺴَّﻟﺍ\" at (102, 307)", screen);
		Assert.Contains ("Fix3dTextCS: text \"ﺯﺎﻐﻟﻷﺍ ﻲﻓ ﻢﻜﺑ ﻼًﻬﺳﻭ ﻼًﻫﺃ\"", screen);
		Assert.Empty (Engine.errors);
	}

	static float Turned ()
	{
		// Parses with the invariant culture, so the decimal point is read the same under any
		// machine locale.
		return float.Parse (Regex.Match (Play.Screen (), @"turned (\S+)").Groups[1].Value, CultureInfo.InvariantCulture);
	}

	// Degrees turned from a to b, between -180 and 180.
	static float Turn (float a, float b) { return ((b - a) % 360 + 540) % 360 - 180; }

	[Fact]
	public void DraggingAFingerOnTheTitleTurnsTheViewWhichKeepsTurningAndSlows ()
	{
		Play.ToTitle ();
		float a = Turned ();
		// The drag turns the view 30 to 40 degrees the negative way. After the lift it keeps
		// turning, but the second half-second turns at most half as much as the first and at least
		// 10 degrees.
		Play.Run ("touch 0 812 384\ntouch 0 800 450\ntouch 0 780 500\ntouch 0 750 550");
		float b = Turned ();
		Assert.InRange (Turn (a, b), -40f, -30f);
		Play.Run ("lift 0\nwait 0.5");
		float c = Turned ();
		Play.Run ("wait 0.5");
		float d = Turned ();
		Assert.InRange (Turn (b, c), -180f, -40f);
		Assert.InRange (Turn (c, d), Turn (b, c) / 2, -10f);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void OptionsTurnMusicAndSoundsOffAndOKSavesAndReturns ()
	{
		Play.ToTitle ();
		Play.Click ("ButtonOptions", 2);
		Play.Click ("ButtonMusic", 2.5f);
		Assert.Contains ("ButtonMusic/Label: text \"OFF\"", Play.Screen ());
		Assert.False (Play.Find ("Music").GetComponent<AudioSource> ().isPlaying);
		Play.Click ("ButtonMusic", 0.5f);
		string screen = Play.Screen ();
		Assert.Contains ("ButtonMusic/Label: text \"ON\"", screen);
		Assert.Contains ("sound: theme", screen);
		Play.Click ("ButtonSoundFX", 0.5f);
		Assert.Contains ("ButtonSoundFX/Label: text \"OFF\"", Play.Screen ());
		// The sfx change is saved only when OK is pressed.
		Assert.DoesNotContain ("\"sfx\":false", PlayerPrefs.GetString ("global"));
		Play.Click ("ButtonOK", 3);
		screen = Play.Screen ();
		Assert.Contains ("UnityTextPlay: text \"PLAY GAME\"", screen);
		Assert.DoesNotContain ("sound:", screen);
		Assert.Contains ("\"music\":true,\"sfx\":false", PlayerPrefs.GetString ("global"));
		// With sound effects off, a found object is not spoken either.
		Play.Click ("ButtonPlay", 8);
		Play.Click (RoundTests.ObjectList ()[0], 0.5f);
		screen = Play.Screen ();
		Assert.Contains ("FoundObjectParticle(Clone): particles", screen);
		Assert.DoesNotContain ("say:", screen);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void EachLanguageButtonSwitchesTheTextsAndArabicIsKeptAfterRestart ()
	{
		Play.ToTitle ();
		Play.Click ("ButtonOptions", 2);
		Play.Click ("ButtonLanguage", 3);
		string screen = Play.Screen ();
		Assert.Contains ("TextHeader: text \"SELECT LANGUAGE\"", screen);
		Assert.Contains ("ButtonAR/Label: text \"ﺔﻴﺑﺮﻌﻟﺍ\" font Arabic", screen);
		// Only these five languages have an expected title text; for the rest only the saved code
		// is checked. The language screen is already open for EN, and the loop ends on AR, which
		// must survive Restart.
		string shows = "EN \"PLAY GAME\" font Latin|FR \"JOUER\" font Latin|DE \"SPIELEN\" font Latin|JA \"プレイ\" font CJK|BG \"ИГРАЙ\" font Cyrillic";
		foreach (string code in "EN FR ES DE IT NL ZH JA KO RU PL PT SV DA HU SR RO CS BG AR".Split (' ')) {
			if (code != "EN")
				Play.Click ("ButtonLanguage", 1.5f);
			Play.Click ("Button" + code, 3);
			Assert.Equal (code, PlayerPrefs.GetString ("language"));
			// Matches the code, a space, and the text up to the next '|'. A code missing from
			// shows fails the match and skips the check.
			Match m = Regex.Match (shows, code + " ([^|]+)");
			if (m.Success)
				Assert.Contains ("UnityTextPlay: text " + m.Groups[1].Value, Play.Screen ());
		}
		Assert.Contains ("ButtonOptions/Label: text \"ﺕﺍﺭﺎﻴﺨﻟﺍ\" font Arabic", Play.Screen ());
		Play.Restart ();
		screen = Play.Screen ();
		Assert.Contains ("UnityTextPlay: text \"ﺐﻌﻟﺍ\" font Arabic", screen);
		Assert.Contains ("UnityTextProgress: text \"38 :ﺔﻴﻘﺒﺘﻤﻟﺍ ﻊﻄﻘﻟﺍ\" font Arabic", screen);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void CreditsSlideInWithParticlesAndOKReturns ()
	{
		Play.ToTitle ();
		Play.Click ("ButtonOptions", 2);
		Play.Click ("ButtonCredits", 2.5f);
		// This line is absent at 2.5 seconds and at its final place 2 seconds later.
		string line = "CreditsTextItem4: text \"THANK YOU FOR PLAYING!\" font Latin at (512, 154)";
		Assert.DoesNotContain (line, Play.Screen ());
		Play.Run ("wait 2");
		string screen = Play.Screen ();
		Assert.Contains ("CreditsTextItem0: text \"GAME DESIGN AND PROGRAMMING\"", screen);
		Assert.Contains (line, screen);
		Assert.True (Play.Find ("GroupCredits").transform.Find ("PuzzleCompletionParticle").GetComponent<ParticleSystem> ().isPlaying);
		Play.Click ("ButtonOK", 3);
		screen = Play.Screen ();
		Assert.DoesNotContain ("CreditsTextItem", screen);
		Assert.Contains ("UnityTextPlay: text \"PLAY GAME\"", screen);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void RateOpensTheStorePageHidesAndIsSavedAndQuitEnds ()
	{
		Play.ToTitle ();
		Play.Click ("ButtonReview", 1);
		string screen = Play.Screen ();
		Assert.Contains ("url: market://details?id=", screen);
		Assert.DoesNotContain ("ButtonReview", screen);
		Assert.Contains ("\"rated\":true", PlayerPrefs.GetString ("global"));
		Assert.False (Engine.quit);
		Play.Click ("ButtonQuit", 1);
		Assert.True (Engine.quit);
		Play.Restart ();
		Assert.DoesNotContain ("ButtonReview", Play.Screen ());
		Assert.Empty (Engine.errors);
	}
}
