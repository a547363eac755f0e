using UnityEngine;
using Xunit;

// Job 1: start, frame loop, window fitting, quit.
public class StartTests
{
	[Fact]
	public void SampleGameStartsIntoItsFirstScene()
	{
		Game g = Harness.Start(Sample.Build());
		for (int i = 0; i < 3000 && g.__249()?.m_uid != "street"; i++)
			Harness.Frames(1);
		Assert.Equal("street", g.__249().m_uid);
		Assert.False(g._287.IsActive());
	}
}
