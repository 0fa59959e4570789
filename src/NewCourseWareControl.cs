/*
 * Holds the current courseware mode and the back-home flag. It routes a loaded model to whichever
 * courseware manager is running, and routes the quiz button toggle to the scene's
 * KnowledgeButtonControl.
 */
using UnityEngine;

/// <summary>
/// 课件模式
/// </summary>
public enum NewCourseWareModes
{
    NewFourDCourseWare,     //4D课件
    KeJian_PML,             //工训软课件
}

/// <summary>
/// 课件控制：记录当前课件模式，把加载好的模型交给正在运行的课件
/// </summary>
public class NewCourseWareControl
{
    public NewCourseWareModes courseWareMode;
    public bool isNeedBackHome;                 //是否需要返回首页

    /// <summary>
    /// 初始化模型的位置：交给正在运行的课件管理器
    /// </summary>
    public void Init_ModelTransform(GameObject model)
    {
        // Unity objects convert to bool, so a destroyed or missing NewKeJian manager counts as
        // absent. The model then goes to the custom template manager, which must exist at that
        // point.
        if (NewKeJian.Manager.GameManager._Instance)
        {
            NewKeJian.Manager.GameManager._Instance.Init_Model(model);
        }
        else
        {
            // 自定义模板的模型出场时缩放为0，Reset 把它恢复为完整大小
            CustomTemplet.GameManager._Instance.Init_Model(model);
            CustomTemplet.GameManager._Instance.Reset();
        }
    }

    /// <summary>
    /// 显示或关闭题库按钮（"1" 显示，"0" 关闭）
    /// </summary>
    public void ShowOrCloseTiku(string showorclose)
    {
        Object.FindObjectOfType<KnowledgeButtonControl>().ShowOrCloseTiku(showorclose);
    }
}
