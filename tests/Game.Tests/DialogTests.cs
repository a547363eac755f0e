using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Harness;

// Job 11: dialogs, the choice screen, speech above the speaker, voices.
public class DialogTests
{
	static SentenceDef Line(int id, string text, string script = null) { return new SentenceDef { Id = id, Speaker = "friend", Text = text, Script = script }; }
	static SentenceDef Choice(int id, string text, params SentenceDef[] c) { return new SentenceDef { Id = id, Choice = true, Text = text, Children = c.ToList() }; }
	static SentenceDef Bye() { return new SentenceDef { Id = 9, Choice = true, Exit = true, Text = "Bye." }; }

	// The room with the friend (speaker) whose click starts the dialog "chat" at its root.
	static GameDef Game(params SentenceDef[] root)
	{
		GameDef d = Room();
		d.Objs.Add(new ObjDef { Uid = "friend", Title = "Friend", HotX = 8, HotY = 30, Anims = { Sample.Anim("STOP", 1, 16, 32, 0x30A050FF, 2), Sample.Anim("TALK", 6, 16, 32, 0x40C070FF, 2) }, Events = { new EventDef(1, "friend", "", "talk chat 0") } });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "friend", X = 200, Y = 150 });
		d.Dialogs.Add(new DialogDef { Uid = "chat", Start = "set ended 0", End = "set ended 1", Root = { Children = root.ToList() } });
		d.Files["sounds/hello.wav"] = GameWriter.Wav(0.5f);
		return d;
	}

	// A click on choice row i of n at the bottom.
	static void Pick(int i, int n)
	{
		Rectangle r = MessageBox.Row(i, n, true);
		Click(r.x + r.width / 2, r.y + r.height / 2);
	}

	static string Choices(Game g) { return string.Join(",", g.m_menuDialog.m_choices.Select(s => s.m_id)); }

	// Frames until nobody speaks; the first lines said, in turn.
	static List<string> Talk(Game g)
	{
		List<string> said = new List<string>();
		for (int i = 0; i < 1000 && g.m_menuDialog.m_speaker != null; i++)
		{
			if (said.LastOrDefault() != g.m_menuDialog.m_speaker.m_textInfo.Lines[0])
				said.Add(g.m_menuDialog.m_speaker.m_textInfo.Lines[0]);
			Frames(1);
		}
		return said;
	}

	// The picked choice's line unlocks a hidden choice and says its child line next; the exit ends
	// the dialog with its end script.
	[Fact]
	public void TalkShowsChoicesAndTheFriendSpeaksThePickedOneAboveItself()
	{
		SentenceDef who = Line(3, "I keep this shop.", "if isTalking\n if isSubChoice 0\n  set talking 1\n end\nend");
		who.Unlocks = new[] { 4 };
		who.Voices = new[] { new[] { "hello.wav" } };
		who.Children.Add(Line(6, "Since long."));
		SentenceDef news = Choice(4, "Any news?", Line(5, "None."));
		news.Visible = false;
		GameDef d = Game(Choice(2, "Who are you?", who), news, Bye());
		d.Dialogs[0].End = "if said chat 3\n set ended 1\nend";
		Game g = Start(d);
		Click(200, 130);
		Assert.Equal("2,9", Choices(g));
		Pick(0, 2);
		SceneObj friend = g.FindSceneObj("", "friend");
		Assert.Same(friend, g.m_menuDialog.m_speaker);
		Assert.Equal("I keep this shop.", friend.m_textInfo.Lines[0]);
		Assert.True(friend.m_textPos.y < friend.m_rcView.y);
		Assert.Equal("hello.wav", g.m_voice.m_name);
		Assert.True(g.m_voice.IsPlaying());
		Assert.Equal("1", Var("talking"));
		Assert.Equal(new[] { "I keep this shop.", "Since long." }, Talk(g));
		Assert.Equal("4,9", Choices(g));
		Pick(1, 2);
		Assert.False(g.m_menuDialog.IsActive());
		Assert.Equal("1", Var("ended"));
	}

	// The start script hides one choice and shows another; a line's shutup ends the dialog unsaid.
	[Fact]
	public void ChoiceCommandsPickTheChoicesShownAndShutupEndsTheDialog()
	{
		SentenceDef news = Choice(4, "Any news?", Line(5, "None.", "shutup"));
		news.Visible = false;
		GameDef d = Game(Choice(2, "Who are you?", Line(3, "Me.")), news, Bye());
		d.Dialogs[0].Start = "hideChoice chat 2\nshowChoice chat 4\nif hasChoice chat 4\n ifnot hasChoice chat 2\n  set has 1\n end\nend";
		Game g = Start(d);
		Click(200, 130);
		Assert.Equal("4,9", Choices(g));
		Assert.Equal("1", Var("has"));
		Pick(0, 2);
		Assert.False(g.m_menuDialog.IsActive());
		Assert.Equal(-1, g.FindSceneObj("", "friend").m_textLine);
		Assert.Equal("1", Var("ended"));
	}

	// A choice is unlocked only once every line unlocking it is said.
	[Fact]
	public void AChoiceUnlockedByTwoLinesShowsAfterBoth()
	{
		SentenceDef a = Line(3, "One."), b = Line(5, "Two.");
		a.Unlocks = b.Unlocks = new[] { 7 };
		SentenceDef c = Choice(7, "Both said", Line(8, "Yes."));
		c.Visible = false;
		Game g = Start(Game(Choice(2, "A", a), Choice(4, "B", b), c, Bye()));
		Click(200, 130);
		Pick(0, 3);
		Talk(g);
		Assert.Equal("4,9", Choices(g));
		Pick(0, 2);
		Talk(g);
		Assert.Equal("7,9", Choices(g));
	}

	// A choice with choices under it opens a sub-level (isSubChoice 1) without an exit, so the
	// right button cannot quit there; once spent, the upper level is back and the right button quits.
	[Fact]
	public void SubChoicesAreASpentLevelThenTheUpperOneAndOnlyAnExitLetsTheRightButtonQuit()
	{
		SentenceDef more = Choice(2, "Tell me", Choice(21, "More", Line(3, "Fine.", "if isSubChoice 1\n set sub 1\nend")), Choice(22, "Less", Line(5, "Ok.")));
		Game g = Start(Game(more, Choice(4, "Other", Line(6, "Hm.")), Bye()));
		Click(200, 130);
		Pick(0, 3);
		Assert.Equal("21,22", Choices(g));
		Click(100, 100, 1);
		Assert.True(g.m_menuDialog.IsActive());
		Pick(0, 2);
		Talk(g);
		Assert.Equal("1", Var("sub"));
		Assert.Equal("22", Choices(g));
		Pick(0, 1);
		Talk(g);
		Assert.Equal("4,9", Choices(g));
		Click(100, 100, 1);
		Assert.False(g.m_menuDialog.IsActive());
	}

	// A choice that never hides is offered again and says its line again.
	[Fact]
	public void ANeverHiddenChoiceSaysItsLineEachTime()
	{
		SentenceDef again = Choice(2, "Weather?", Line(3, "Rain."));
		again.NeverHide = true;
		Game g = Start(Game(again, Bye()));
		Click(200, 130);
		for (int i = 0; i < 2; i++)
		{
			Pick(0, 2);
			Assert.Equal("Rain.", g.m_menuDialog.m_speaker?.m_textInfo.Lines[0]);
			Talk(g);
			Assert.Equal("2,9", Choices(g));
		}
	}
}
