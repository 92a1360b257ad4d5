using Xunit;

public class SmokeTests
{
    [Fact]
    public void MenuStarts()
    {
        using (GameRun run = new GameRun("MainMenu"))
        {
            run.Do("wait 1");
            Assert.Contains("sound Loop4song MUSIC", run.Output);
        }
    }
}
