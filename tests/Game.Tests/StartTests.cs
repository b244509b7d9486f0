using LuaFramework;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class StartTests
{
    [Fact]
    public void StartShowsMainPageWithStartingCoins()
    {
        Assert.True(GameFixture.Find("NormalRoot/GameMainPage(Clone)").activeSelf);
        Text coins = GameFixture.Find("NormalRoot/GameMainPage(Clone)/TopBarPage/Frame/Button-coins/Text").GetComponent<Text>();
        Assert.Equal(AppConst.CoinCount.ToString(), coins.text);
        Assert.Empty(GameFixture.Errors);
    }
}
