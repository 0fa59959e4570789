namespace CustomTemplet
{
    /// <summary>
    /// 动画播放结束后的返回方式
    /// </summary>
    public enum AnimBackType
    {
        ToIdle,     //回到待机
        ToLast,     //回到被打断的动画
        ToStop,     //停止
        ToLoop,     //循环
    }

    /// <summary>
    /// 交互音频的类型（也是资源文件夹名）
    /// </summary>
    public enum AudioClipType
    {
        /// <summary>
        /// Member names double as resource folder names, so renaming one changes where clips are
        /// found.
        /// </summary>
        Audio,      //语音讲解
        Sound,      //音效
    }

    /// <summary>
    /// 热点类型
    /// </summary>
    public enum InteractionType
    {
        Normal,     //单点交互
        Sub,        //复交互（弹出菜单）
    }
}
