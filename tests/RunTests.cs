using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void PlatformsHitScoreAndAMissEndsTheRun()
    {
        StartHome();
        PlayFirstSong();
        Tap();
        for (int i = 0; i < 10; i++) Hop();
        Assert.Equal(10, GameController.controller.score);
        Hop(false);
        Assert.False(GameController.controller.game);
        Assert.True(UIController.ui.continueui.activeSelf);
        Assert.Empty(Engine.errors);
    }
}
