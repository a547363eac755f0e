using Xunit;
using static Harness;

// Job 4: goals of a scene, their states and state scripts, changes now and after a delay.
public class GoalTests
{
	// The room with one goal of states (name, enter script, exit script); the start box runs the
	// script, and `delay later` raises the later one.
	static Game Start(string script, string later, string goal, params StateDef[] states)
	{
		GameDef g = Room(script, ("later", later));
		g.Scenes[0].Goals.Add(new GoalDef { Name = goal });
		g.Scenes[0].Goals[0].States.AddRange(states);
		return Harness.Start(g);
	}

	static StateDef State(string name) { return new StateDef(name, "cat t " + name[0], "cat t " + char.ToUpper(name[0])); }

	[Fact]
	public void GoalsChangeStateNowAndLater()
	{
		Game g = Start(string.Join("\n", "ifnot isGoal door", " cat r n", "end", "startGoal door open", "if isGoal door", " cat r g", "end",
			"if isState door open", " cat r s", "end", "prevState door", "nextState door", "lastState door", "firstState door", "toState door open",
			"toState door broken 500", "delay later 1000"), "stopGoal door\nifnot isGoal door\n cat r x\nend", "door", State("closed"), State("open"), State("broken"));
		Goal door = g.GetScene().GetGoal("door");
		Assert.Equal("ngs", Var("r"));
		Assert.Equal("oOcCoObBcCo", Var("t"));
		Assert.Equal(1, door.m_selectedStateIndex);
		Frames(25);
		Assert.Equal("oOcCoObBcCoOb", Var("t"));
		Assert.Equal(2, door.m_selectedStateIndex);
		Frames(30);
		Assert.Equal(-1, door.m_selectedStateIndex);
		Assert.Equal("ngsx", Var("r"));
	}

	// A stopped goal and an unknown state change nothing; the first state has no previous one;
	// isState holds for any name given; a change drops the delayed one pending, and a delayed
	// step past the last state ends the goal through that state's exit script.
	[Fact]
	public void StateChangesKeepToTheGoalsStates()
	{
		Game g = Start(string.Join("\n", "ifnot nextState g", " cat r 1", "end", "startGoal g zz", "ifnot isGoal g", " cat r 2", "end", "startGoal g",
			"ifnot toState g zz", " cat r 3", "end", "prevState g", "if isState g x b a", " cat r 4", "end", "toState g b 300", "nextState g", "prevState g",
			"delay later 600"), "nextState g\nnextState g 300", "g", State("a"), State("b"));
		Goal goal = g.GetScene().GetGoal("g");
		Assert.Equal("1234", Var("r"));
		Assert.Equal("aAbBa", Var("t"));
		Frames(40);
		Assert.Equal("aAbBaAb", Var("t"));
		Frames(20);
		Assert.Equal("aAbBaAbB", Var("t"));
		Assert.Equal(-1, goal.m_selectedStateIndex);
	}

	// State scripts name no goal: they act on their own, here turning it on and off each 200 ms.
	[Fact]
	public void StateScriptsDriveTheirOwnGoalOnDelays()
	{
		Start("startGoal lamp", "", "lamp", new StateDef("on", "cat t 1\nnextState \"\" 200"), new StateDef("off", "cat t 0\nfirstState \"\" 200"));
		Frames(60);
		Assert.Matches("^(10){3,}1?$", Var("t"));
	}
}
