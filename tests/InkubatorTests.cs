/*
 * Plays the Inkubator scene, where hens lay eggs that either land in the basket or crack.
 * LayAndLand fires the hen's onGolovaEnd event and then the egg's onPodletKzemle event on the
 * named objects, and waits 0.3 seconds. The tests check egg parents, the counter images egg10 down
 * to egg1, and the finish.
 */
using UnityEngine;
using Xunit;

public class InkubatorTests
{
	static void LayAndLand(string hen, int egg)
	{
		Play.Do("event " + hen + " onGolovaEnd", "event " + hen + "/egg" + egg + " onPodletKzemle", "wait 0.3");
	}

	[Fact]
	public void ElevenCaughtEggsEndTheRound()
	{
		// After 5.1 seconds, all three hens have enableGlaza set.
		Play.Start("Inkubator", "wait 5.1");
		for (int i = 1; i <= 3; i++) {
			Assert.True(Play.Flag("kurica" + i, "enableGlaza"));
		}
		Play.Do("drag korzina kurica2", "wait 0.5");
		LayAndLand("kurica2", 0);
		Assert.Equal("korzina", Play.Obj("kurica2/egg0").transform.parent.name);
		// The first catch shows egg10, and catch i shows egg(10−i), so the counter fills from the
		// top down.
		Assert.Equal(1, Play.Alpha("egg10"));
		Assert.Equal(0, Play.Alpha("egg9"));
		for (int i = 1; i < 10; i++) {
			LayAndLand("kurica2", i);
			Assert.Equal(1, Play.Alpha("egg" + (10 - i)));
		}
		// Ten catches are not enough to finish; the eleventh triggers finishCorout.
		Assert.DoesNotContain("call finishCorout", Play.Output);
		LayAndLand("kurica2", 10);
		Play.Do("wait 1.5");
		Assert.False(Play.Obj("kurica1").GetComponent<Animator>().enabled);
		Play.EndsInTheFinish();
	}

	[Fact]
	public void EggAwayFromTheBasketCracksAndIsRemoved()
	{
		Play.Start("Inkubator", "wait 0.1");
		LayAndLand("kurica1", 0);
		Assert.Contains("Inkubator/egg-crash", Play.Output);
		Assert.Equal("kurica1", Play.Obj("kurica1/egg0").transform.parent.name);
		// After onCrashEnd, "look" prints "no object", which shows the cracked egg was destroyed.
		Play.Do("event kurica1/egg0 onCrashEnd", "look kurica1/egg0");
		Assert.Contains("no object kurica1/egg0", Play.Output);
		Assert.Equal(0, Play.Alpha("egg10"));
	}

	[Fact]
	public void BasketMovesAlongXOnlyAndHidesTheHintWhileHeld()
	{
		Play.Start("Inkubator", "wait 0.1");
		Vector3 from = Camera.main.WorldToScreenPoint(Play.Obj("korzina").transform.position);
		Play.Do("press " + from.x + " " + from.y, "move 300 500", "move 1270 500", "wait 0.5");
		Assert.Equal(0, Play.Alpha("ind"));
		Play.Do("release", "wait 0.5");
		Assert.Equal(1, Play.Alpha("ind"));
		Assert.Equal(new Vector3(-340, -200, 0).ToString(), Play.Obj("korzina").transform.localPosition.ToString());

		// The pointer drifting down into the banner strip or up to the top edge still moves it along.
		Play.Do("press 300 160", "move 400 20", "move 500 710", "release");
		// The second drag moves the pointer from x 300 to x 500, and the basket moves from local x
		// −340 to −140. That is the same +200 shift, with y held at −200.
		Assert.Equal(new Vector3(-140, -200, 0).ToString(), Play.Obj("korzina").transform.localPosition.ToString());
	}
}
