using Xunit;

public class StartTests
{
	[Fact]
	public void ANewPlayerGoesFromTheSplashThroughTheGroveToTheRoom()
	{
		using (Play p = new Play())
		{
			p.ToGrove();
			Assert.Equal("MyGrove", p.Scene);
			p.Lines(Play.NewPlayerToRoom);
			Assert.Equal("CoreGame", p.Scene);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}
}
