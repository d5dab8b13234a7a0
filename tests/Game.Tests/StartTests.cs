using Xunit;

public class StartTests
{
	[Fact]
	public void LoginFromTheSplashReachesTheGrove()
	{
		using (Play p = new Play())
		{
			p.Lines("wait 120", "press SplashManager.OnZ3LoginButton", "wait 600");
			Assert.Equal("MyGrove", p.Scene);
		}
	}
}
