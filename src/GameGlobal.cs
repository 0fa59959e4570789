/// <summary>
/// 全局对象：课件控制、AR SDK 接口和游戏控制，各只创建一次
/// </summary>
public static class GameGlobal
{
    /// <summary>
    /// Created once when GameGlobal is first used; readonly, so never replaced.
    /// </summary>
    public static readonly NewCourseWareControl m_NewCourseWareControl = new NewCourseWareControl();
    public static readonly ARSDKFunction m_mxrsdkfunction = new ARSDKFunction();
    public static readonly GameControl m_gamecontrol = new GameControl();
}

/// <summary>
/// 游戏控制
/// </summary>
public class GameControl
{
    public bool isMuteMode;         //外部设定的静音模式，开启时不恢复音量
}
