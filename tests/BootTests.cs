using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void NewPlayerStartsInTheTutorialLevel()
    {
        Boot();
        Assert.Equal(WorldType.TUTORIAL, GameManager.instance.worldType);
        Assert.NotNull(WorldGenerator.instance.grid);
    }
}
