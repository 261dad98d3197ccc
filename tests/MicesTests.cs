/*
 * Plays the Mices scene, where a paw strikes at a mouse running toward the cheese.
 * StrikeAtTheCheeseEnd times a press from the start of a given run. Other tests let the mouse
 * through, or strike behind it or in the wrong band. The captured output counts catches, runs and
 * strike sounds.
 */
using UnityEngine;
using Xunit;

public class MicesTests
{
	// A run takes 2 s to the cheese at canvas x 300 (screen 940); a press 1.35 s into it lands the
	// paw there about 0.5 s later, ahead of the mouse however it pauses.
	static void StrikeAtTheCheeseEnd(int run, string delayAndLead)
	{
		// Polls in 0.03-second steps until the run-th mouseRun is logged. This way the delay
		// starts within 0.03 seconds of that run starting.
		while (Play.Count("call mouseRun") < run) {
			Play.Do("wait 0.03");
		}
		// Screen x 940 is canvas x 300. The press then waits 0.8 seconds for the paw to land.
		Play.Do("wait " + delayAndLead, "press 940 160", "release", "wait 0.8");
	}

	[Fact]
	public void FourCaughtMiceEndTheRound()
	{
		Play.Start("Mices");
		// The first strike waits 2.35 seconds, and later ones wait 1.85 seconds.
		StrikeAtTheCheeseEnd(1, "2.35");
		for (int i = 2; i <= 4; i++) {
			StrikeAtTheCheeseEnd(i, "1.85");
		}
		Play.Do("wait 2");
		Assert.Equal(4, Play.Count("POIMAL!!!"));
		for (int i = 1; i <= 4; i++) {
			Assert.Equal(1, Play.Alpha("mouse" + i));
			Assert.True(Play.Obj("mouse" + i).transform.Find("glaza").GetComponent<Animator>().enabled);
		}
		Assert.DoesNotContain("Mouse distance finish", Play.Output);
		Assert.Equal(4, Play.Count("call mouseRun"));
		Play.EndsInTheFinish();
	}

	[Fact]
	public void MouseLetThroughEatsTheCheeseWhichComesBack()
	{
		// With no press, the mouse reaches canvas x 300 by 3.2 seconds.
		Play.Start("Mices", "wait 3.2");
		Assert.Contains("Mouse distance finish", Play.Output);
		Assert.Equal(300f, Play.Obj("mouse").transform.localPosition.x);
		Play.Do("wait 1.6");
		Assert.Equal(0, Play.Alpha("sir2"));
		Play.Do("wait 2.3");
		// By 7.1 seconds a second run has started, and sir, dimok and the mouse are shown again.
		Assert.Equal(2, Play.Count("call mouseRun"));
		Assert.Equal(1, Play.Alpha("sir"));
		Assert.Equal(1, Play.Alpha("dimok"));
		Assert.Equal(1, Play.Alpha("mouse"));
	}

	[Fact]
	public void PawMissingTheRunningMouseStrikesAgainButNotWhileItEats()
	{
		// The mouse runs from 1 s to about 3 s; the paw strikes at canvas x -540, far behind it.
		Play.Start("Mices", "wait 1.2", "press 100 100", "release", "wait 1.3", "press 100 100", "release", "wait 1.1");
		Assert.Contains("Mouse distance finish", Play.Output);
		Play.Do("press 100 100", "release", "wait 1");
		// Presses happen at 1.2, 2.5 and 3.6 seconds. Only the first two, while the mouse runs,
		// strike.
		Assert.Equal(2, Play.Count("PlayAudioFile:Mices/udar#18000 vol"));
		Assert.DoesNotContain("POIMAL!!!", Play.Output);
	}

	[Fact]
	public void PawStrikesOnlyInTheLowerBandOnceTheMouseRuns()
	{
		Play.Start("Mices", "wait 0.1", "press 640 100", "release", "wait 0.6");
		Assert.Equal(new Vector3(0, -695, 0).ToString(), Play.Obj("lapa").transform.localPosition.ToString());
		Play.Do("wait 0.5", "press 640 400", "release", "wait 0.6");
		Assert.Equal(new Vector3(0, -695, 0).ToString(), Play.Obj("lapa").transform.localPosition.ToString());
		Play.Do("press 740 100", "release", "wait 0.3");
		// Screen x 740 maps to canvas x 100, the same 640-pixel offset as 940 to 300.
		Assert.Equal(100f, Play.Obj("lapa").transform.localPosition.x);
		Assert.Contains("PlayAudioFile:Mices/udar#18000", Play.Output);
	}
}
