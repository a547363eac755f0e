using System;
using System.IO;
using System.Linq;
using Xunit;
using static Harness;

// Job 3: the script language, run as the game runs it (box, scene, object and player events).
public class ScriptTests
{
	[Fact]
	public void AStartedGameRunsItsScripts()
	{
		GameDef d = Room(string.Join("\n",
			"set n 7", "mul n 3", "div n 2", "mod n 4", "sub n 1", "add n 5", "cat n !", "random r 3 3", "set s %n%-%r% x",
			"set i 0", "while less %i% 3", " add i 1", "end", "whilenot greaterEqual %i% 5", " add i 1", "end",
			"if equal %i% 4", " set b four", "elseif greater %i% 4", " set b big", "else", " set b small", "end",
			"ifnot lessEqual %i% 4", " cat b !", "end", "goto on", "set b skipped", ":on",
			"if var b big!", " log \"branch %b%\"", "end", "alert hello there", "if callback x y", " set cb yes", "end",
			"task hum on", "selectEx \"\" box", "delay later 1000"), ("later", "set late yes"));
		d.Players[0].Events.Add(new EventDef(25, "hum", "on", "set t done"));
		d.Objs.Add(new ObjDef { Uid = "box", Title = "Box", Anims = { Sample.Anim("STOP", 1, 16, 16, 0x806040FF, 2) }, Events = { new EventDef(2, "box", "", "set used yes") } });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "box", X = 200, Y = 200 });
		StringWriter log = new StringWriter();
		TextWriter out0 = Console.Out;
		Console.SetOut(log);
		try { Start(d); }
		finally { Console.SetOut(out0); }
		Assert.Equal(new[] { "6!", "3", "6!-3x", "5", "big!", "yes", "done", "yes", null }, new[] { "n", "r", "s", "i", "b", "cb", "t", "used", "late" }.Select(Var));
		Assert.Contains("[log] branch big!", log.ToString());
		Assert.Contains("hello\nthere", log.ToString());
		Frames(60);
		Assert.Equal("yes", Var("late"));
	}

	// Chains take the first branch that holds, loops end when their condition turns, RETURN leaves
	// the script from inside a loop, and a loop that never ends is cut off without stopping the game.
	[Fact]
	public void BranchesAndLoopsEndWhereTheyShould()
	{
		Start(Room(string.Join("\n", "delay spin 500", "set k 0", "while less %k% 4", " add k 1", " set x %k%", " if equal %k% 4", "  set x 12", " end",
			" if equal %x% 1", "  cat out a", " elseif equal %x% 2", "  cat out b", " elseifnot less %x% 10", "  cat out d", " else", "  cat out c", " end", "end",
			"set j 0", "while equal 1 1", " add j 1", " if greaterEqual %j% 3", "  return 7", " end", "end", "set after yes"),
			("spin", "set spun no\nwhile equal 1 1\nend\nset spun yes")));
		Assert.Equal(new[] { "abcd", "3", null }, new[] { "out", "j", "after" }.Select(Var));
		Frames(30);
		Assert.Equal("no", Var("spun"));
	}

	// Division by zero gives 0, a missing variable counts as 0, comparisons hold for any later
	// argument, a bad name is refused, and %name% is replaced only for a variable.
	[Fact]
	public void ArithmeticComparisonsAndSubstitutionKeepTheirRules()
	{
		Start(Room(string.Join("\n", "set z 7", "div z 0", "set w 7", "mod w 0", "set m -7", "div m 2", "set o -7", "mod o 3",
			"add na 4", "sub ns 4", "mul nm 4", "div nd 4", "mod no 4", "cat nc ab",
			"ifnot set a-b 1", " cat out r", "end", "if var nope \"\"", " cat out v", "end", "ifnot var nope x", " cat out w", "end",
			"if less 5 3 9", " cat out l", "end", "ifnot equal a", " cat out e", "end", "set u \"%nope% 50% %z%\"")));
		string[] names = { "z", "w", "m", "o", "na", "ns", "nm", "nd", "no", "nc", "out", "u" };
		Assert.Equal(new[] { "0", "0", "-3", "-1", "4", "-4", "0", "0", "0", "ab", "rvwle", "%nope% 50% 0" }, names.Select(Var));
	}

	// A script's RETURN value is what an event answers: here the scene's walk check, where
	// anything but 0 keeps the player from walking to the point clicked.
	[Theory]
	[InlineData("on", false)]
	[InlineData("off", true)]
	public void AReturnedValueBlocksAWalk(string wall, bool walks)
	{
		GameDef d = Room("");
		d.Vars["wall"] = wall;
		d.Scenes[0].Events.Add(new EventDef(19, "room", "", "if equal %wall% on\n return 1\nend\nreturn 0"));
		Game g = Start(d);
		int x = g.GetPlayerSceneObj().m_posX;
		Click(200, 200);
		Frames(30);
		Assert.Equal(walks, g.GetPlayerSceneObj().m_posX != x);
	}
}
