namespace NewKeJian.UI
{
    /// <summary>
    /// 连线的类型
    /// </summary>
    public enum LineType
    {
        line,       //直线
        z,          //Z字型
        bezier2,    //贝塞尔曲线，每段2步
        /// <summary>
        /// Same as bezier2, with 3, 6 and 12 steps per segment.
        /// </summary>
        bezier3,
        bezier6,
        bezier12,
    }
}
