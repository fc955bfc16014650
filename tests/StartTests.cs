/*
 * Checks that a fresh start shows the intro menu with planes behind it, and that tapping play
 * opens the brief.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void GameOpensOnTheIntroScreenAndTakesPlay()
    {
        Assert.Equal("moo_intro", MooManager.self.getCurrentMenuName());
        Assert.Contains("backdrop: planes shown", Do("screen"));
        Assert.Contains("moo_brief", Do("tap play"));
    }
}
