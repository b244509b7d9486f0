/// <summary>
/// Names the notices sent through the facade as string constants. Senders and listeners see only
/// the string value, not the identifier, and the values mix styles such as "StartUp" and
/// "UPDATE_SCORE", so check the value before reusing one. Every value here is distinct, so no two
/// constants name the same notice. As const fields, the values are compiled into the code that uses
/// them, so a changed value needs that code rebuilt.
/// </summary>
public class NotiConst
{
    /// <summary>
    /// AppFacade maps this to StartUpCommand during framework setup, and StartUp sends it with no
    /// body before removing the mapping.
    /// </summary>
    public const string START_UP = "StartUp";
    public const string DISPATCH_MESSAGE = "DispatchMessage";
    public const string START_GAME = "StartGame";
    public const string UPDATE_MESSAGE = "UpdateMessage";
    public const string UPDATE_EXTRACT = "UpdateExtract";
    public const string UPDATE_DOWNLOAD = "UpdateDownload";
    public const string UPDATE_PROGRESS = "UpdateProgress";
    public const string PRELOAD_PROGRESS = "PreloadProgress";
    public const string PRELOAD_COMPLETE = "PreloadComplete";
    public const string ITEM_DESTROY = "ItemDestroy";
    public const string UPDATE_SCORE = "UPDATE_SCORE";             //更新分数
    public const string UPDATE_MOVES = "UPDATE_MOVES";       //剩余步数
    public const string BIG_LEVEL_SELECT = "BigLevelSelect";
    public const string SMALL_LEVEL_SELECT = "SmallLevelSelect";
    public const string SHOW_HOME_PAGE = "ShowHomePage";
    public const string ADV_SWITCH = "AdvSwitch";
    public const string PROP_BUTTON_CLICK = "PropButtonClick";
    public const string PROP_COUNT_CHANGE = "PropCountChange";
    public const string PROP_USING_STATE_CHANGE = "PROP_USING_STATE_CHANGE";
    public const string NEW_LEVEL_COMPLETE = "NEW_LEVEL_COMPLETE";
    public const string PROP_BUY = "PROP_BUY";
    public const string ON_TASK_REWARD = "ON_TASK_REWARD";
    /// <summary>
    /// StartGameCommand sends this with the level index as an int body after showing GiftPage,
    /// instead of loading the level itself.
    /// </summary>
    public const string READY_START_GAME = "READY_START_GAME";
    public const string COINS_CHANGE = "COINS_CHANGE";
    public const string INTERSTITIAL_GIFT_RESP = "InterstitialGiftResp";
    public const string VIDEO_RESP = "VIDEO_RESP";  //视频回复，成功失败
    public const string ON_BACK_PRESS = "ON_BACK_PRESS";
    public const string DO_GUIDE = "DO_GUIDE";     //执行引导
    public const string GUIDE_STATE_CHANGED = "GUIDE_STATE_CHANGED";   //引导变化
    public const string CAMERA_SHAKE = "CAMERA_SHAKE"; //镜头抖动
    public const string REMOVE_ADS = "REMOVE_ADS"; //去广告消息
    public const string BUY_HOTSALE_COMPLETE = "BUY_HOTSALE_COMPLETE"; //购买热销页消息
    public const string BUY_REMOVE_COMPLETE = "BUY_REMOVE_COMPLETE";
    public const string GAME_LEVEL_PAGE_ONFOCUS = "GAME_LEVEL_PAGE_ONFOCUS";     //游戏关卡页面获得焦点
    public const string REWARDS_STARS_CHAGED = "REWARDS_STARS_CHAGED";     // 领奖页面星星领取状态改变消息
    public const string ON_SHOW_STAR_REWARDS_PAGE = "ON_SHOW_STAR_REWARDS_PAGE";
    public const string GAME_LEVEL_PAGE_HIDE = "GAME_LEVEL_PAGE_HIDE";     //游戏关卡页面离开焦点
    public const string LOAD_LEADERBOARD_HIGH_LEVELS = "LOAD_LEADERBOARD_HIGH_LEVELS";     //排行榜 - 加载当前用户同时闯关到该关卡并且分数更高的玩家
    public const string LOAD_PLAYER_LEADERBOARD_HIGH_LEVELS = "LOAD_PLAYER_LEADERBOARD_HIGH_LEVELS";     //玩家排行榜 - 加载所有闯关到该关卡并且分数更高的玩家
    public const string GET_REWARD_ITEM= "GET_REWARD_ITEM";     //游戏胜利获取到额外奖励
    public const string LOGIN_GOOGLE_PLAY_FAILED = "LOGIN_GOOGLE_PLAY_FAILED"; //谷歌登录失败
    public const string LEVEL_PRELOAD_PROGRESS = "LEVEL_PRELOAD_PROGRESS"; //关卡加载进度
    public const string SCROLL_TO_INDEX_PAGE = "SCROLL_TO_INDEX_PAGE"; //滚动到主页
    public const string ON_PURCHASE_FINISH = "ON_PURCHASE_FINISH";
    public const string ON_GAMEPLAY_VIDEO_WATCHED = "ON_GAMEPLAY_VIDEO_WATCHED";
    public const string ON_WATCH_GAMEWIN_VIDEO = "ON_WATCH_GAMEWIN_VIDEO";
    public const string ON_WATCH_GIFT_VIDEO = "ON_WATCH_GIFT_VIDEO";
    public const string ON_WATCH_DALIY_BOUNS_VIDEO = "ON_WATCH_DALIY_BOUNS_VIDEO"; //看视频获取每日奖励
}
