/*
 * Checks the state after boot: the main page is open, the starting coin text is shown, there were
 * no boot errors, and InitScript.Init ends the first launch.
 */
using LuaFramework;
using Xunit;

[Collection("Game")]
public class StartTests
{
    [Fact]
    public void StartShowsMainPageWithStartingCoins()
    {
        GameFixture.Find("NormalRoot/GameMainPage(Clone)");
        Assert.Equal(AppConst.CoinCount.ToString(), GameFixture.BootCoinsText);
        Assert.Empty(GameFixture.BootErrors);
        Assert.True(InitScript.IsFirstLaunch());
        InitScript.Init();
        Assert.False(InitScript.IsFirstLaunch());
    }
}
