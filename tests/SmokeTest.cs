using Xunit;

public class SmokeTest : GameTest
{
    [Fact]
    public void MatchStarts()
    {
        var f = StartMatch("lettuce", "crab");
        Assert.True(Played("Voice/Fight"));
        Assert.Equal(Fighter.State.Grounded, f[0].currentState);
    }
}
