/*
 * Checks two input components on their own: each test resets the engine, adds the component to a
 * new object, drives it with Play.Run scripts of clicks, drags and touches, and asserts what it
 * reports and that Engine.errors stays empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InputRulesTests
{
	static T Alone<T> () where T : Component
	{
		Engine.Reset ();
		return new GameObject ("Input").AddComponent<T> ();
	}

	[Fact]
	public void ClickInputTellsSingleDelayedAndDoubleTapsApart ()
	{
		Alone<ClickInputScript> ();
		List<string> seen = new List<string> ();
		// Each handler records the kind of tap and its x, so the lists show the order of events
		// and which press's place was reported.
		ClickInputScript.ClickHandlerDelegate single = p => seen.Add ("single " + p.x), delayed = p => seen.Add ("delayed " + p.x), twice = p => seen.Add ("double " + p.x);
		ClickInputScript.singleClickEvent += single;
		ClickInputScript.delayedSingleClickEvent += delayed;
		ClickInputScript.doubleClickEvent += twice;
		// The handlers hang on static events, so the finally block removes them even when an
		// assertion fails, and later tests don't see them.
		try {
			Play.Run ("click 100 100\nwait 0.1");
			Assert.Equal (new[] { "single 100" }, seen);
			// The delayed single tap comes only after 0.2 s in all with no second press, while the
			// plain single tap came at once.
			Play.Run ("wait 0.1");
			Assert.Equal (new[] { "single 100", "delayed 100" }, seen);
			seen.Clear ();
			// The second press lands within 0.15 s (and may be held); both report the first press's place.
			Play.Run ("click 200 100\ndown 210 100\nwait 0.3\nup\nwait 0.3");
			Assert.Equal (new[] { "single 200", "double 200" }, seen);
			seen.Clear ();
			// Too slow for a double tap: two single taps.
			Play.Run ("click 300 100\nwait 0.2\nclick 300 100\nwait 0.2");
			Assert.Equal (new[] { "single 300", "delayed 300", "single 300", "delayed 300" }, seen);
			seen.Clear ();
			// Dragged further than 5% of the screen height: a pan, no tap.
			Play.Run ("down 400 100\nmove 400 150\nup\nwait 0.3");
			Assert.Empty (seen);
		} finally {
			ClickInputScript.singleClickEvent -= single;
			ClickInputScript.delayedSingleClickEvent -= delayed;
			ClickInputScript.doubleClickEvent -= twice;
		}
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void TouchTrackerGivesTheSmallestFreeSlotForTheTouchsLife ()
	{
		TouchTracker tracker = Alone<TouchTracker> ();
		// Touches 5, 7 and 9 take slots 0, 1 and 2 in order of arrival, and touching 7 again keeps
		// its slot.
		Play.Run ("touch 5 10 10\ntouch 7 20 20\ntouch 9 30 30\ntouch 7 25 25");
		Assert.Equal (new[] { 0, 1, 2 }, new[] { tracker.GetFingerId (5), tracker.GetFingerId (7), tracker.GetFingerId (9) });
		Play.Run ("lift 7");
		Assert.Equal (1, tracker.GetFingerId (7));
		// A lifted touch keeps its slot until time moves on: 7 still has 1 just after the lift and
		// -1 after 0.05 s.
		Play.Run ("wait 0.05");
		Assert.Equal (-1, tracker.GetFingerId (7));
		Play.Run ("touch 3 40 40");
		// Touch 3 gets slot 1, the smallest free one, which 7 left, and an id never seen gives -1.
		Assert.Equal (1, tracker.GetFingerId (3));
		Assert.Equal (-1, tracker.GetFingerId (42));
		Assert.Empty (Engine.errors);
	}
}
