using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's state is static, as in one run of the program: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the player on a scene with commands, as `dotnet run -- Scene` does, and reads what it printed.</summary>
public static class Play
{
	static StringWriter output;

	public static string Output { get { return output.ToString(); } }

	public static void Start(string scene, params string[] commands)
	{
		output = new StringWriter();
		Console.SetOut(output);
		Player.Start(scene);
		Do(commands);
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands) {
			Player.Exec(c);
		}
	}

	// Runs a part of a test with decimals written with a comma, as on a Russian device.
	public static void InRussian(Action action)
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
		try {
			action();
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	public static GameObject Obj(string name)
	{
		return Engine.All().First(t => t.name == name).gameObject;
	}

	public static float Alpha(string name)
	{
		return Obj(name).GetComponent<Image>().color.a;
	}

	public static bool Flag(string name, string parameter)
	{
		return Obj(name).GetComponent<Animator>().GetBool(parameter);
	}

	public static int Count(string text)
	{
		return Regex.Matches(Output, Regex.Escape(text)).Count;
	}

	// Particles and the giggle come in finishCorout, which then asks the dialog to show.
	public static void EndsInTheFinish()
	{
		Assert.Contains("call finishCorout", Output);
		Assert.True(Obj("ps").GetComponent<ParticleSystem>().enableEmission);
		Assert.Contains("PlayAudioFile:kid-giggling vol", Output);
		Assert.True(Flag("dialog", "enableShow"));
		NoUncaught();
	}

	// An exception that a script did not catch itself, printed as Unity's console shows it.
	public static void NoUncaught()
	{
		Assert.DoesNotMatch(new Regex(@"^\w+Exception: ", RegexOptions.Multiline), Output);
	}
}
