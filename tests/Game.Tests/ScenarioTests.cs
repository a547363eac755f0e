using System.Collections.Generic;
using Xunit;
using static Harness;

// Job 2: the scenario's boxes, steps, destiny choices, cinematic boxes and the end.
public class ScenarioTests
{
	const int PUZZLE = BoxDef.PUZZLE, START = BoxDef.START, STEP = BoxDef.STEP, CINEMATIC = BoxDef.CINEMATIC, END = BoxDef.END, DESTINY = BoxDef.DESTINY;

	static Box Box(int id) { return G.m_game.m_scenario.GetBox(id); }

	// The room with these boxes and scene events of type 20 (what `delay` raises), name -> script.
	static Game Start(BoxDef[] boxes, params (string Name, string Script)[] events)
	{
		GameDef g = Room(null, events);
		g.Boxes.AddRange(boxes);
		g.Cinematics.Add(new CinematicDef { Uid = "film", Videos = new[] { "film.agev" } });
		g.Files["cinematics/film.agev"] = GameWriter.Agev(2, 32, 24, 8, 4);
		return Harness.Start(g);
	}

	[Fact]
	public void BoxesRunInOrderThroughStepsDestinyAndCinematicToTheEnd()
	{
		Game g = Start(new[]
		{
			new BoxDef { Type = START, Id = 1, Children = new[] { 2 }, Exit = "cat log S" },
			new BoxDef { Type = STEP, Id = 2, Step = "act_in", Parents = new[] { 1 }, Children = new[] { 3 }, Enter = "cat log 2" },
			new BoxDef { Type = PUZZLE, Id = 3, Parents = new[] { 2 }, Children = new[] { 4 }, Enter = "delay solve 300", Exit = "cat log 3" },
			new BoxDef { Type = DESTINY, Id = 4, Parents = new[] { 3 }, Children = new[] { 5, 6 }, Enter = "cat log 4\ndelay choose 0" },
			new BoxDef { Type = CINEMATIC, Id = 5, Name = "a", Cinematic = "film", Path = "a.1", Parents = new[] { 4 }, Children = new[] { 7 }, Enter = "cat log 5" },
			new BoxDef { Type = CINEMATIC, Id = 6, Name = "b", Cinematic = "film", Path = "a.2", Parents = new[] { 4 }, Children = new[] { 7 }, Enter = "cat log 6", Exit = "cat log X" },
			new BoxDef { Type = STEP, Id = 7, Step = "act_out", Parents = new[] { 5, 6 }, Children = new[] { 8 }, Enter = "cat log 7" },
			new BoxDef { Type = END, Id = 8, Parents = new[] { 7 }, Enter = "ifnot isStep act\n cat log E\nend" },
		}, ("solve", "if isResolving 3\n cat log R\nend\nif isStep act\n cat log A\nend\nsuccess 3\nif isResolved 3\n cat log V\nend"),
			("choose", "destiny 4 6"));
		Assert.Equal("S2", Var("log"));
		Assert.True(Box(3).m_entered && !Box(3).m_success);
		Assert.Equal(new[] { "act" }, g.m_scenario.m_steps);
		Frames(30);
		Assert.True(g.m_cinematicPlayer.IsActive());
		Assert.Equal("S2RA3V46", Var("log"));
		for (int i = 0; i < 300 && !g.m_gameFinished; i++)
			Frames(1);
		Assert.Equal("S2RA3V46X7E", Var("log"));
		Assert.False(Box(5).m_entered);
		Assert.Empty(g.m_scenario.m_steps);
		Assert.True(g.m_menu.IsActive());
		Assert.Null(g.GetScene());
	}

	// A box waits for every parent as deep as it or shallower, but for only one deeper parent; a
	// box reached from both parents is still entered once.
	[Fact]
	public void ParentsOfEqualDepthAllExitButDeeperOnesNeedOne()
	{
		Start(new[]
		{
			new BoxDef { Type = START, Id = 1, Children = new[] { 2, 3 }, Exit = "delay s2 300\ndelay s3 800" },
			new BoxDef { Type = PUZZLE, Id = 2, Path = "p.1", Parents = new[] { 1 }, Children = new[] { 4, 5 } },
			new BoxDef { Type = PUZZLE, Id = 3, Path = "p.2", Parents = new[] { 1 }, Children = new[] { 4, 5 } },
			new BoxDef { Type = PUZZLE, Id = 4, Path = "p.3", Parents = new[] { 2, 3 }, Enter = "cat log 4" },
			new BoxDef { Type = PUZZLE, Id = 5, Parents = new[] { 2, 3 }, Enter = "cat log 5" },
		}, ("s2", "success 2"), ("s3", "success 3"));
		Assert.Null(Var("log"));
		Frames(20);
		Assert.Equal("5", Var("log"));
		Frames(30);
		Assert.Equal("54", Var("log"));
	}

	// success resolves only an entered puzzle, once; destiny only an entered destiny box, and
	// without a choice it keeps one child drawn at random.
	[Fact]
	public void SuccessAndDestinyResolveOnlyStartedBoxesOfTheirKind()
	{
		Start(new[]
		{
			new BoxDef { Type = START, Id = 1, Children = new[] { 2, 3 }, Exit = "delay go 0" },
			new BoxDef { Type = PUZZLE, Id = 2, Parents = new[] { 1 }, Children = new[] { 6 }, Exit = "cat log x" },
			new BoxDef { Type = DESTINY, Id = 3, Parents = new[] { 1 }, Children = new[] { 4, 5 } },
			new BoxDef { Type = PUZZLE, Id = 4, Path = "d.1", Parents = new[] { 3 }, Enter = "cat log 4" },
			new BoxDef { Type = PUZZLE, Id = 5, Path = "d.2", Parents = new[] { 3 }, Enter = "cat log 5" },
			new BoxDef { Type = PUZZLE, Id = 6, Parents = new[] { 2 }, Children = new[] { 7 } },
			new BoxDef { Type = DESTINY, Id = 7, Parents = new[] { 6 } },
		}, ("go", string.Join("\n", "ifnot success 1", " cat r a", "end", "ifnot success 0", " cat r b", "end", "ifnot success 99", " cat r c", "end",
			"ifnot success 6", " cat r d", "end", "ifnot success 3", " cat r e", "end", "ifnot destiny 2", " cat r f", "end", "ifnot destiny 7", " cat r g", "end",
			"success 2", "if success 2", " cat r h", "end", "if destiny 3", " cat r i", "end")));
		Assert.Equal("abcdefghi", Var("r"));
		Assert.Contains(Var("log"), new[] { "x4", "x5" });
		Assert.Single(Box(3).m_children);
		Assert.True(Box(6).m_entered);
	}

	// A destiny box solved from the start follows the choice the data gives (read in debug data
	// only), else its first child.
	[Theory]
	[InlineData(false, "three")]
	[InlineData(true, "four")]
	public void ASolvedDestinyFollowsItsChosenChild(bool debug, string step)
	{
		GameDef d = Room();
		d.Debug = debug;
		d.Boxes.AddRange(new[]
		{
			new BoxDef { Type = START, Id = 1, Children = new[] { 2 } },
			new BoxDef { Type = DESTINY, Id = 2, Success = true, Destiny = 4, Parents = new[] { 1 }, Children = new[] { 3, 4 } },
			new BoxDef { Type = STEP, Id = 3, Step = "three", Path = "a.1", Parents = new[] { 2 } },
			new BoxDef { Type = STEP, Id = 4, Step = "four", Path = "a.2", Parents = new[] { 2 } },
		});
		Game g = Harness.Start(d);
		Assert.Equal(new[] { step }, g.m_scenario.m_steps);
	}

	// "_in" pushes a step and "_out" pops it only from the top; a plain name replaces the single
	// base step and is refused inside nested ones; isStep looks at every level.
	[Fact]
	public void StepsNestInAndOutAndRefuseAMismatch()
	{
		string[] names = { "a", "e", "b_in", "c_in", "c_out", "x_out", "d" };
		List<BoxDef> boxes = new List<BoxDef> { new BoxDef { Type = START, Id = 1, Children = new[] { 2 } } };
		for (int i = 0; i < names.Length; i++)
			boxes.Add(new BoxDef { Type = STEP, Id = i + 2, Step = names[i], Parents = new[] { i + 1 }, Children = new[] { i + 3 } });
		boxes.Add(new BoxDef { Type = PUZZLE, Id = names.Length + 2, Parents = new[] { names.Length + 1 }, Enter = "if isStep e\n cat r e\nend\nifnot isStep a c d x\n cat r n\nend" });
		Game g = Start(boxes.ToArray());
		Assert.Equal(new[] { "e", "b" }, g.m_scenario.m_steps);
		Assert.Equal("en", Var("r"));
	}
}
