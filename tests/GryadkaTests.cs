/*
 * Plays the Gryadka garden bed through Play: three holes are dug, paket is used, then seeds and
 * water go in each hole, and finally the carrots are dragged into the basket. untilHarvest is the
 * shared script, and a prefix of it stops the run partway. The checks read scales, image alpha,
 * tags, parents and the captured output.
 */
using UnityEngine;
using Xunit;

public class GryadkaTests
{
	/// <summary>
	/// The slice [..15] takes entries 0–14. That ends after "drag semena lunka3" and its 2-second
	/// wait, before any watering.
	/// </summary>
	static readonly string[] untilHarvest = {
		"wait 1", "drag lopata lunka1", "wait 1", "drag lopata lunka2", "wait 1", "drag lopata lunka3", "wait 1",
		"drag nognicy paket", "wait 3",
		"drag semena lunka1", "wait 2", "drag semena lunka2", "wait 2", "drag semena lunka3", "wait 2",
		"drag leika lunka1", "wait 3", "drag leika lunka2", "wait 3", "drag leika lunka3", "wait 6" };

	[Fact]
	public void GardenBedPlayedThroughEndsWithTheCarrotsInTheBasket()
	{
		// The array goes straight into Start's params parameter.
		Play.Start("Gryadka", untilHarvest);
		for (int i = 0; i < 5; i++) {
			Assert.Contains("call createTask: " + i, Play.Output);
		}
		// The precision argument 3 compares to three decimal places.
		Assert.Equal(0.35f, Play.Obj("paket").transform.localScale.x, 3);
		for (int i = 1; i <= 3; i++) {
			Assert.Equal(1, Play.Alpha("lunka" + i));
			Assert.Equal(1f, Play.Obj("morkov" + i).transform.localScale.x);
			// Child 0 of each carrot must be opaque, while the test below expects child 1 to be
			// transparent after a miss.
			Assert.Equal(1, Play.Obj("morkov" + i).transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color.a);
		}

		// The queue of carrots: only the first is draggable, and a missed drop does not hand the tag on.
		Assert.Equal("DRAGGED", Play.Obj("morkov1").tag);
		Assert.Equal("Untagged", Play.Obj("morkov2").tag);
		Play.Do("drag morkov1 lopata", "wait 1");
		// Dropping onto lopata is a miss, so morkov2 still cannot be dragged.
		Assert.Equal("Untagged", Play.Obj("morkov2").tag);
		Assert.Equal(0, Play.Obj("morkov1").transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color.a);
		Play.Do("drag morkov1 korzina", "wait 1");
		Assert.Equal("Untagged", Play.Obj("morkov1").tag);
		Assert.Equal("DRAGGED", Play.Obj("morkov2").tag);
		Play.Do("drag morkov2 korzina", "wait 1", "drag morkov3 korzina", "wait 3");

		for (int i = 1; i <= 3; i++) {
			// All three carrots end up parented to the object named morkov0, and each loses its
			// drag tag.
			Assert.Equal("morkov0", Play.Obj("morkov" + i).transform.parent.name);
			Assert.Equal("Untagged", Play.Obj("morkov" + i).tag);
		}
		Play.EndsInTheFinish();
	}

	[Fact]
	public void MissedDropSendsTheToolBackAndKeepsTheTask()
	{
		Play.Start("Gryadka", "wait 1");
		// The local position is used here because the check compares where the tool returns within
		// its parent.
		Vector3 home = Play.Obj("lopata").transform.localPosition;
		Play.Do("drag lopata korzina", "wait 1");
		Assert.Equal(home.ToString(), Play.Obj("lopata").transform.localPosition.ToString());
		Assert.Equal(0, Play.Alpha("lunka1"));
		Assert.Equal(1, Play.Alpha("ind_src"));
		Play.Do("drag lopata lunka1", "wait 1");
		Assert.Equal(1, Play.Alpha("lunka1"));
		// Digging lunka1 moves the target indicator to lunka2 exactly, with no vertical lift.
		Assert.Equal(Play.Obj("lunka2").transform.position.ToString(), Play.Obj("ind_targ").transform.position.ToString());
	}

	[Fact]
	public void WateringCountsFromTheOffsetPoint()
	{
		// The can counts 0.2,0.2 world units off the hole, within 0.6: a drop as far the other way misses.
		Play.Start("Gryadka", untilHarvest[..15]);
		Vector3 from = Camera.main.WorldToScreenPoint(Play.Obj("leika").transform.position);
		Vector3 hole = Camera.main.WorldToScreenPoint(Play.Obj("lunka1").transform.position);
		// The first drop is 20 pixels down and left of the hole. The second, from the same start,
		// is 14 pixels up and right.
		Play.Do("press " + from.x + " " + from.y, "move " + (hole.x - 20) + " " + (hole.y - 20), "release", "wait 3");
		Assert.DoesNotContain("MORKOV: 1", Play.Output);
		Play.Do("press " + from.x + " " + from.y, "move " + (hole.x + 14) + " " + (hole.y + 14), "release", "wait 3");
		Assert.Contains("MORKOV: 1", Play.Output);
	}
}
