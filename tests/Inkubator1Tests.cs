/*
 * Plays the Inkubator1 scene by clicking lamps and eggs and then spraying each egg with pshik.
 * TurnEachEgg clicks the four eggs in order, 0.6 seconds apart. The tests check spirt's height,
 * egg rotation, and the hatched chick's image and animator. Turns only take effect once the
 * matching lamp is on, and the spray only works near an egg.
 */
using UnityEngine;
using Xunit;

public class Inkubator1Tests
{
	static void TurnEachEgg()
	{
		for (int i = 1; i <= 4; i++) {
			Play.Do("click onEggClick egg" + i, "wait 0.6");
		}
	}

	[Fact]
	public void LampsTurnsAndSpraysHatchFourChicks()
	{
		Play.Start("Inkubator1", "wait 0.1", "click onLampClick lamp1", "wait 0.6");
		// spirt's y scale reads 40 with one lamp on and 80 with two.
		Assert.Equal(40f, Play.Obj("spirt").transform.localScale.y, 3);
		Play.Do("click onLampClick lamp2", "wait 2");
		Assert.Equal(80f, Play.Obj("spirt").transform.localScale.y, 3);
		Assert.True(Play.Obj("egg4").transform.Find("ind").GetComponent<Animator>().GetBool("enablePovorot"));
		// Two clicks in one step turn egg1 only once, to 180°. The absolute value accepts either
		// sign of the angle.
		Play.Do("click onEggClick egg1", "click onEggClick egg1", "wait 0.6");
		Assert.Equal(180f, Mathf.Abs(Play.Obj("egg1").transform.localEulerAngles.z), 3);
		for (int i = 2; i <= 4; i++) {
			Play.Do("click onEggClick egg" + i, "wait 0.6");
		}
		Play.Do("wait 1.5");
		TurnEachEgg();
		Play.Do("wait 0.6");
		// After the second round of turns, spirt is back to 0, and pshik becomes visible and
		// draggable.
		Assert.Equal(0f, Play.Obj("spirt").transform.localScale.y, 3);
		Assert.Equal("DRAGGED", Play.Obj("pshik").tag);
		Assert.Equal(1, Play.Alpha("pshik"));
		Play.Do("click onEggClick egg1", "wait 0.6");
		// egg1 reads 360° after its second-round turn plus one more click.
		Assert.Equal(360f, Mathf.Abs(Play.Obj("egg1").transform.localEulerAngles.z), 3);

		for (int i = 1; i <= 4; i++) {
			Play.Do("drag pshik egg" + i, "wait 4");
			GameObject chick = Play.Obj("egg" + i).transform.Find("egg_3").gameObject;
			Assert.Equal(1, chick.GetComponent<UnityEngine.UI.Image>().color.a);
			Assert.True(chick.transform.Find("glaza").GetComponent<Animator>().GetBool("enableGlaza"));
		}
		Play.Do("wait 2");
		Assert.Equal(4, Play.Count("PlayAudioFile:Inkubator1/skorlupa vol"));
		Assert.Equal(0, Play.Alpha("pshik"));
		Play.EndsInTheFinish();
	}

	[Fact]
	public void EggDoesNotTurnBeforeItsLampIsOn()
	{
		// With only lamp2 on, egg1 stays at 0° while egg3 turns.
		Play.Start("Inkubator1", "wait 0.1", "click onEggClick egg1", "click onLampClick lamp2", "wait 2", "click onEggClick egg1", "wait 1");
		Assert.Equal(0f, Play.Obj("egg1").transform.localEulerAngles.z);
		Play.Do("click onEggClick egg3", "click onEggClick egg3", "wait 1");
		Assert.Equal(180f, Mathf.Abs(Play.Obj("egg3").transform.localEulerAngles.z), 3);
	}

	[Fact]
	public void SprayFarFromEveryEggHatchesNothing()
	{
		Play.Start("Inkubator1", "wait 0.1", "click onLampClick lamp1", "click onLampClick lamp2", "wait 2");
		TurnEachEgg();
		Play.Do("wait 1.5");
		TurnEachEgg();
		Play.Do("wait 0.6");
		Vector3 home = Play.Obj("pshik").transform.localPosition;
		// A spray dropped on lamp1 hatches nothing, and pshik returns to its local home.
		Play.Do("drag pshik lamp1", "wait 4");
		Assert.DoesNotContain("Inkubator1/skorlupa", Play.Output);
		Assert.Equal(home.ToString(), Play.Obj("pshik").transform.localPosition.ToString());
		Play.Do("drag pshik egg2", "wait 4");
		Assert.Contains("Inkubator1/skorlupa", Play.Output);
	}
}
