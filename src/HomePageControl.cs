/*
 * Builds the home page's knowledge-point buttons one at a time, waiting on each button's coroutine
 * before starting the next, then finishes the rest of that UI. It also resets the UI to return
 * home and moves the switch button between two preset heights.
 */
using System.Collections;
using System.Collections.Generic;
using NewKeJian.Data;
using NewKeJian.Manager;
using NewKeJian.UI;
using UnityEngine;

/// <summary>
/// 首页控制：生成知识点按钮，返回首页，切换按钮位置
/// </summary>
public class HomePageControl : MonoBehaviour
{
    public ZhiShiDianUIRoot m_ZhiShiDianUIRoot;         //知识点UI根节点
    public RectTransform m_SwitchBtn;                   //切换按钮
    public float m_PosYHaveSeePoint;                    //有视点小锁时切换按钮的高度
    public float m_PosYNoSeePoint;                      //没视点小锁时切换按钮的高度

    [SerializeField]
    private int m_ScreenState = 1;                      //屏幕状态，1为配置数据所用的屏幕方向
    public int ScreenState { get { return m_ScreenState; } }

    /// <summary>
    /// 初始化首页：每个知识点生成一个按钮
    /// </summary>
    public IEnumerator Init_HomePage(List<ActionData_KeJian> actions)
    {
        // The actor's transform is read once and handed to every button, so GameManager._Instance
        // and its Actor must exist before this coroutine starts.
        Transform actorTrans = GameManager._Instance.Actor.transform;
        for (int i = 0; i < actions.Count; i++)
        {
            yield return StartCoroutine(m_ZhiShiDianUIRoot.InitZhiShiDianBtn(i, actions[i].getImage(), actions[i].btnPointName, actorTrans));
        }
        m_ZhiShiDianUIRoot.InitOthers();
    }

    /// <summary>
    /// 返回首页
    /// </summary>
    public void Back_Home()
    {
        m_ZhiShiDianUIRoot.Reset();
    }

    /// <summary>
    /// 切换按钮位置：有视角按钮时上移
    /// </summary>
    public void ChangeSwitchBtnPos(bool ShowOrHide)
    {
        // true selects m_PosYHaveSeePoint; only Y changes, and X keeps its current value.
        float posY = ShowOrHide ? m_PosYHaveSeePoint : m_PosYNoSeePoint;
        m_SwitchBtn.anchoredPosition = new Vector2(m_SwitchBtn.anchoredPosition.x, posY);
    }
}
