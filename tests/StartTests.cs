using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void GameOpensOnTheIntroScreenAndTakesPlay()
    {
        Assert.Equal("moo_intro", MooManager.self.getCurrentMenuName());
        Assert.Contains("backdrop: planes shown", Screen());
        Assert.Contains("moo_brief", Tap("play"));
    }
}
