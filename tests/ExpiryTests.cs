/*
 * Builds a TimeManager on the boot menu with protection off, then on, and expects only the
 * protected one to request a quit within three frames and mark the game as quitting.
 */
using UnityEngine;
using Xunit;

public class ExpiryTests : TestWorld
{
    [Fact]
    public void ExpiryCheck_QuitsWhenTheTimeServerRefuses()
    {
        BootMenu();
        TimeManager Check(bool protect)
        {
            TimeManager check = null;
            Engine.Build(() =>
            {
                check = new GameObject("TimeManager").AddComponent<TimeManager>();
                check.doProtect = protect;
            });
            Engine.Frames(3);
            return check;
        }

        Check(false);
        Assert.False(Engine.QuitRequested);
        Check(true);
        Assert.True(Engine.QuitRequested);
        Assert.True(GameManager.isQuitting);
    }
}
