/*
 * Drives the Dog scene through Play with command scripts and checks the result: transforms, tags,
 * image alpha, animator flags, and text counted in the console output that Play captures. Each
 * test calls Play.Start, which swaps in a new output writer and starts the scene again, so each
 * Contains or Count check reads only that run. Play.Do then continues the same run step by step.
 */
using UnityEngine;
using Xunit;

public class DogTests
{
	[Fact]
	public void CareTasksPlayedByDraggingEndInTheFinish()
	{
		// Each drag is followed by a wait so that its animation and the next task can start before
		// the next drop.
		Play.Start("Dog", "wait 1", "drag osheynik sheya", "wait 1", "drag sovok kakashka", "wait 1", "drag sovok musor", "wait 1",
			"drag kost miska", "wait 1", "drag shpric spina", "wait 2");
		// Only task indices 0 through 3 are checked.
		for (int i = 0; i < 4; i++) {
			Assert.Contains("call createTask: " + i, Play.Output);
		}
		Assert.Equal("sovok", Play.Obj("kakashka").transform.parent.name);
		// The vectors are compared as formatted strings, so they only need to match at the
		// precision ToString prints.
		Assert.Equal(new Vector3(0, -40, 0).ToString(), Play.Obj("kakashka").transform.localPosition.ToString());
		Assert.Contains("Dog/drop", Play.Output);
		Assert.Contains("Dog/ukol", Play.Output);
		Assert.Equal(0, Play.Alpha("kost"));
		// The "Untagged" tag on the used syringe contrasts with "DRAGGED", which a missed drop
		// leaves in place.
		Assert.Equal("Untagged", Play.Obj("shpric").tag);
		Play.EndsInTheFinish();
	}

	[Fact]
	public void IndicatorsPointFromTheItemToItsTarget()
	{
		Play.Start("Dog", "wait 1");
		Assert.Equal(Play.Obj("osheynik").transform.position.ToString(), Play.Obj("ind_src").transform.position.ToString());
		Assert.Equal(1, Play.Alpha("ind_targ"));
		Play.Do("drag osheynik sheya", "wait 1");
		// The position is read before the scoop drag, because the scoop reparents kakashka under
		// sovok.
		Vector3 kakashka = Play.Obj("kakashka").transform.position;
		// The target indicator sits 0.5 world units above kakashka, with z forced to 0.
		Assert.Equal(new Vector3(kakashka.x, kakashka.y + 0.5f, 0).ToString(), Play.Obj("ind_targ").transform.position.ToString());
		Play.Do("drag sovok kakashka", "wait 1");
		Assert.Equal(kakashka.ToString(), Play.Obj("ind_src").transform.position.ToString());
		// Unlike kakashka, musor gets the target indicator at its exact position, with no 0.5
		// lift.
		Assert.Equal(Play.Obj("musor").transform.position.ToString(), Play.Obj("ind_targ").transform.position.ToString());
	}

	[Fact]
	public void DropAwayFromTheTargetSendsTheItemBack()
	{
		Play.Start("Dog", "wait 1");
		Vector3 home = Play.Obj("osheynik").transform.position;
		Play.Do("drag osheynik musor", "wait 1");
		Assert.Equal(home.ToString(), Play.Obj("osheynik").transform.position.ToString());
		Assert.Equal("DRAGGED", Play.Obj("osheynik").tag);
		Assert.Equal(1, Play.Alpha("ind_src"));
		Assert.DoesNotContain("call createTask: 1", Play.Output);
		Play.Do("drag osheynik sheya", "wait 1");
		Assert.Contains("call createTask: 1", Play.Output);
	}

	/// <summary>
	/// Converts both world positions with Camera.main, presses on the item, and releases 72 screen
	/// pixels above the target's screen point.
	/// </summary>
	static void DropOneUnitAbove(string item, string target)
	{
		Vector3 from = Camera.main.WorldToScreenPoint(Play.Obj(item).transform.position);
		Vector3 to = Camera.main.WorldToScreenPoint(Play.Obj(target).transform.position);
		Play.Do("press " + from.x + " " + from.y, "move " + to.x + " " + (to.y + 72), "release", "wait 1");
	}

	[Fact]
	public void TaskMaxDistCountsFromItsTaskOn()
	{
		Play.Start("Dog", "wait 1");
		DropOneUnitAbove("osheynik", "sheya");
		Assert.DoesNotContain("call createTask: 1", Play.Output);
		Play.Do("drag osheynik sheya", "wait 1", "drag sovok kakashka", "wait 1", "drag sovok musor", "wait 1");
		// The same 72-pixel offset that missed sheya counts as a hit on miska and creates task 3.
		DropOneUnitAbove("kost", "miska");
		Assert.Contains("call createTask: 3", Play.Output);
	}

	[Fact]
	public void HeadBarksOnEverySecondEvent()
	{
		Play.Start("Dog", "wait 0.1", "event head onStartPlayDogSound", "event head onStartPlayDogSound", "event head onStartPlayDogSound");
		Assert.Equal(3, Play.Count("call onStartPlayDogSound"));
		Assert.Equal(2, Play.Count("PlayAudioFile:Dog/puppy vol:0.6"));
	}

	[Fact]
	public void DialogButtonsLoadTheirScenes()
	{
		string[][] cases = { new[] { "onExitClick", "Mainmenu" }, new[] { "onNextClick", "Gryadka" }, new[] { "onPrevClick", "Korm" }, new[] { "onRefreshClick", "Dog" } };
		foreach (string[] c in cases) {
			Play.Start("Dog", "wait 0.1", "click " + c[0], "wait 1");
			Assert.Equal(c[1], UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			// Count matches the text anywhere in the output, so each run must print it exactly
			// twice.
			Assert.Equal(2, Play.Count("scene "));
		}
	}

	[Fact]
	public void PressOutsideTheShownDialogHidesIt()
	{
		Play.Start("Dog", "wait 0.1", "click onHomeClick");
		Assert.True(Play.Flag("dialog", "enableShow"));
		// Fixes the dialog's place before the presses, so the two press points fall at known spots
		// relative to it.
		Play.Obj("dialog").transform.localPosition = new Vector3(0, 35, 0);
		Play.Do("press 640 360", "release", "wait 0.1");
		Assert.False(Play.Flag("dialog", "enableHide"));
		Play.Do("press 20 700", "release", "wait 0.1");
		Assert.True(Play.Flag("dialog", "enableHide"));
	}
}
