/*
 * Plays the Korm feeding scene: vily picks up seno and carries it to the cow, meshok goes to
 * kormushka, and vedro goes to poilka. feeding is the shared script, and feeding[..5] stops after
 * the cow drop, before the sack. The tests check animal animator flags, item alpha, the cow's
 * timed sound, and the same script run in the Dialog scene.
 */
using UnityEngine;
using Xunit;

public class KormTests
{
	static readonly string[] feeding = {
		"wait 1", "drag vily seno", "wait 1", "drag vily cow", "wait 1", "drag meshok kormushka", "wait 3", "drag vedro poilka", "wait 4" };

	[Fact]
	public void FeedingEveryAnimalEndsInTheFinish()
	{
		Play.Start("Korm", feeding);
		Assert.Equal("vily", Play.Obj("seno").transform.parent.name);
		Assert.Equal(0, Play.Alpha("seno"));
		Assert.Contains("call execAction seno", Play.Output);
		Assert.True(Play.Flag("kurica1", "enableKluet"));
		Assert.True(Play.Flag("kurica2", "enableKluet"));
		Assert.True(Play.Flag("utka1", "enablePiet"));
		Assert.True(Play.Flag("utka2", "enablePiet"));
		Assert.Equal(0, Play.Alpha("meshok"));
		Assert.Equal(0, Play.Alpha("vedro"));
		// Once used, the sack sits hidden at local (305, −135, 0).
		Assert.Equal(new Vector3(305, -135, 0).ToString(), Play.Obj("meshok").transform.localPosition.ToString());
		Play.EndsInTheFinish();
	}

	[Fact]
	public void CowMoosEveryTenSeconds()
	{
		Play.Start("Korm", "wait 9.9");
		// There is no moo at 9.9 seconds, one by 10.1 seconds, and two by 20.1 seconds.
		Assert.Equal(0, Play.Count("PlayAudioFile:Korm/moo vol"));
		Play.Do("wait 0.2");
		Assert.Equal(1, Play.Count("PlayAudioFile:Korm/moo vol"));
		Play.Do("wait 10");
		Assert.Equal(2, Play.Count("PlayAudioFile:Korm/moo vol"));
	}

	[Fact]
	public void MissedDropSendsTheSackBack()
	{
		Play.Start("Korm", feeding[..5]);
		Vector3 home = Play.Obj("meshok").transform.localPosition;
		Play.Do("drag meshok poilka", "wait 1");
		Assert.Equal(home.ToString(), Play.Obj("meshok").transform.localPosition.ToString());
		Assert.DoesNotContain("call execAction zerno", Play.Output);
		// After a miss, the sack keeps "DRAGGED", so it can still be dragged.
		Assert.Equal("DRAGGED", Play.Obj("meshok").tag);
	}

	[Fact]
	public void IndicatorOffsetReadsTheSameWithCommaDecimals()
	{
		// Only the scene start and script run under ru-RU. The culture is restored before the
		// string comparisons below.
		Play.InRussian(() => Play.Start("Korm", feeding[..5]));
		Vector3 kormushka = Play.Obj("kormushka").transform.position;
		Assert.Equal(new Vector3(kormushka.x, kormushka.y + 0.5f, 0).ToString(), Play.Obj("ind_targ").transform.position.ToString());
		Play.NoUncaught();
	}

	[Fact]
	public void DialogScriptFeedsAndHidesBothIndicators()
	{
		// The same feeding script is played in the Dialog scene.
		Play.Start("Dialog", feeding);
		Assert.Contains("call createTask: 2", Play.Output);
		Assert.True(Play.Flag("kurica2", "enableKluet"));
		Assert.True(Play.Flag("utka2", "enablePiet"));
		Assert.Equal(0, Play.Alpha("ind_src"));
		Assert.Equal(0, Play.Alpha("ind_targ"));
		Play.NoUncaught();
		Play.Do("click onHomeClick", "wait 1");
		Assert.Equal("Mainmenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}
}
