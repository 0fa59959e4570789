/*
 * Connects the knowledge page's buttons to the shared GameManager singleton and keeps their
 * sprites, labels and scales in step with what it returns. Init_button must run before any click
 * does anything. Most actions branch on GameGlobal.m_NewCourseWareControl.courseWareMode, so
 * Load_ModelView must first build the view buttons and store the default view for the current
 * mode; only then can Reset_KnowPage or a view button move the camera. The play-control panel is
 * driven by isTriggerPlayControl, isActionOverShow and the fade fields. Click handlers and
 * WhenActionEndShowPlayControl only set a target alpha and timestamps, and Update fades each
 * play_Ctrls CanvasGroup toward it over two real seconds and starts a fade-out after three idle
 * seconds. lastTip holds the rate label text so that a temporary tip can be put back.
 */
using KeJian.Data;
using NewKeJian.Data;
using NewKeJian.Manager;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 知识的按钮控制器
/// </summary>
public class KnowledgeButtonControl : MonoBehaviour
{
    #region Public Variables(界面中显示出来的公共变量)
    #region Button
    public Button[] home_Btns;                                  //返回主页按钮
    public Button[] itemBank_Btns;                              //进入题库
    public Button[] seePoint_Btns;                              //视角按钮
    /// <summary>
    /// Each entry also needs a Button component. Init_button makes clicking it toggle the
    /// view-selection panel just like seePoint_Btns, and the entry's localScale (one or zero) is
    /// what shows or hides that panel.
    /// </summary>
    public Transform[] seePointSelects;                         //视角选择栏
    /// <summary>
    /// Means the next Screen_Select call opens the panel. It flips on every call and is set back to
    /// true whenever a view is picked.
    /// </summary>
    private bool isCanOpenSeePointPage = true;                  //是否可以打开选择视角界面
    /// <summary>
    /// Gates the camera move in Load_ModelView. PlayNextAction and PlayPreviousAction clear it, and
    /// only Back_home sets it true again, so views loaded after a step has been played leave the
    /// camera where it is.
    /// </summary>
    private bool isCanChangeTrans = true;                       //是否可以改变视角

    /// <summary>
    /// 题库按钮坐标
    /// </summary>
    public itemBankPosx tikuPosx;
    [System.Serializable]
    public class itemBankPosx
    {
        public float PosxHaveSeePoint;      //有视点小锁时
        public float PosxNoSeePoint;        //没视点小锁时
    }

    /// <summary>
    /// Toggle_Voice sets every button here to m_Sprite_muteVoice or m_Sprite_soundVoice, depending
    /// on the mute state GameManager returns.
    /// </summary>
    public Button[] voice_Btns;                                 //声音开关按钮
    public Sprite m_Sprite_muteVoice;                           //人声开关按钮开启状态下图片
    public Sprite m_Sprite_soundVoice;                          //人声开关按钮关闭状态下图片

    public Button[] BGM_Btns;                                   //背景音乐开关按钮
    public Sprite m_Sprite_muteBGM;                             //背景音乐按钮开启状态下图片
    public Sprite m_Sprite_soundBGM;                            //背景音乐按钮关闭状态下图片

    /// <summary>
    /// Their sprite switches between play_Spr and pause_Spr, and most resets put play_Spr back.
    /// </summary>
    public Button[] play_Btns;                                  //播放(暂停)按钮
    public Sprite play_Spr;
    public Sprite pause_Spr;

    public Button[] fast_Btns;                                  //快进按钮
    public Button[] slow_Btns;                                  //减慢按钮
    public Button[] next_Btns;                                  //下一个动作按钮
    public Button[] previous_Btns;                              //前一个动作按钮

    /// <summary>
    /// Each entry's first child must hold a Text. It shows the speed such as "1.5x", the boundary
    /// tip, or nothing after a demonstration ends, and the entry itself is scaled to zero while
    /// paused.
    /// </summary>
    public Transform[] rateShows;                               //速率显示

    /// <summary>
    /// Each button's parent must contain a child named "Play_Ctrl". That child is what
    /// PlayCtrl_Trigger shows and what the resets scale to zero.
    /// </summary>
    public Button[] trigger_Btn;                                //显示或影藏播放控制器的按钮

    /// <summary>
    /// True while the play-control panel counts as open. Update only accumulates idle time while it
    /// is true and isActionOverShow is false.
    /// </summary>
    private bool isTriggerPlayControl;                          //启动或关闭播放控制
    /// <summary>
    /// Idle seconds accumulated by Update. PlayPause_Ctrl, ChangePlaySpeed and opening the panel
    /// set it back to zero, and reaching 3 starts the fade-out.
    /// </summary>
    private float waitTime;                                     //等待时间
    /// <summary>
    /// Real-time stamp of the last idle sample. It is renewed when the panel opens so that the
    /// first delta starts from the click.
    /// </summary>
    private float m_LastTime;                                   //上一帧时间戳
    #endregion

    #region playCtrl
    /// <summary>
    /// Every entry needs a CanvasGroup. Update fades its alpha and, after a fade to zero, scales
    /// the entry to zero.
    /// </summary>
    public Transform[] play_Ctrls;                              //播放控制数组
    /// <summary>
    /// Holds whichever "Play_Ctrl" was looked up last, so with several trigger buttons it points at
    /// the last one handled.
    /// </summary>
    private Transform playSelect;                               //播放控制
    #endregion

    #region modelView
    /// <summary>
    /// Set from outside through setNowActionIndex; PlayPause_Ctrl replays this action after a
    /// demonstration has ended.
    /// </summary>
    private int NowActionIndex;

    /// <summary>
    /// 模型视角数据
    /// </summary>
    public ModelViewData[] m_BtnDatas;
    [System.Serializable]
    public class ModelViewData
    {
        public Transform btnParent;             //按钮父物体
        /// <summary>
        /// Height of one button in UI units; the list's height becomes this times the number of
        /// extra views.
        /// </summary>
        public int btnHeight;                   //按钮高度
        public GameObject btnPrefab;            //按钮预设
    }
    #endregion

    private Sprite sps;
    #endregion

    #region Private Variables(公共变量不应在界面中显示出来)
    /// <summary>
    /// View 0 of the last 4D load. Reset_KnowPage returns the camera to it, so it stays null until
    /// Load_ModelView has run with 4D data.
    /// </summary>
    private ViewPointData defaultViewData;                  //默认视角(模型在场景中初始的位置——直视角)
    /// <summary>
    /// The PML counterpart of defaultViewData, read by Reset_KnowPage in KeJian_PML mode.
    /// </summary>
    private ViewPoint_KeJian defaultViewData_PML;

    /// <summary>
    /// True from WhenActionEndShowPlayControl until a reset, a replay or HasDoSwitch. While it is
    /// true the panel never auto-hides and a trigger click cannot hide it.
    /// </summary>
    public bool isActionOverShow;                           //动作演示结束后是否显示控制面板
    /// <summary>
    /// Shown in every rate label when GameManager refuses to step to another action. tip_En
    /// replaces it when LanguageController asks for English.
    /// </summary>
    public string tip;
    public string tip_En;                                 //离开前Tip
    /// <summary>
    /// Text the rate labels return to after a tip: "1x" after a speed reset, the chosen speed after
    /// a change, and empty after a demonstration ends.
    /// </summary>
    private string lastTip;

    /// <summary>
    /// While true, Update moves every play_Ctrls alpha toward targetValue; it turns itself off once
    /// lerpTime reaches 2.
    /// </summary>
    private bool isCanShowOrHidePlayCtrl;                   //播放控制面板是否可以显示或影藏
    /// <summary>
    /// Real seconds since the current fade began. Halved, it becomes the Lerp factor, so at 2
    /// seconds the factor is 1 and the alpha equals the target.
    /// </summary>
    private float lerpTime;                                 //差值时间
    /// <summary>
    /// Real-time stamp of the previous fade step, reset whenever a fade starts.
    /// </summary>
    private float last_LerpTime;                            //播放控制面板最后调用差值时间
    /// <summary>
    /// 1 fades the panel in; 0 fades it out and finally scales play_Ctrls to zero.
    /// </summary>
    private float targetValue;                              //目标值
    #endregion

    #region Public Methods

    /// <summary>
    /// 初始化按钮监听
    /// </summary>
    public void Init_button()
    {
        #region Back To HomePage
        foreach (Button btn in home_Btns)
        {
            ButtonListener(btn, () =>
            {
                Back_home();        //回到首页
            });
        }
        #endregion

        #region To ItemBank
        foreach (Button btn in itemBank_Btns)
        {
            ButtonListener(btn, () =>
            {
                Access_ItemBank();      //访问题库
            });
        }
        #endregion

        #region SeePoint
        foreach (Button btn in seePoint_Btns)
        {
            ButtonListener(btn, () =>
            {
                Screen_Select();
            });
        }

        // Clicking the open selection panel's own button closes it again through the same toggle.
        foreach (Transform selectBtn in seePointSelects)
        {
            ButtonListener(selectBtn.GetComponent<Button>(), () =>
            {
                Screen_Select();
            });
        }
        #endregion

        #region Voice
        foreach (Button btn in voice_Btns)
        {
            ButtonListener(btn, () =>
            {
                Toggle_Voice();     //人声开关
            });
        }
        #endregion

        #region BGM
        foreach (Button btn in BGM_Btns)
        {
            ButtonListener(btn, () =>
            {
                Toggle_BGM();     //BGM开关
            });
        }
        #endregion

        #region Trigger_playCtrl
        foreach (Button btn in trigger_Btn)
        {
            // Copying the loop variable gives each closure its own button, so each trigger opens
            // the "Play_Ctrl" next to the button that was clicked.
            Button temp = btn;
            ButtonListener(btn, () =>
            {
                PlayCtrl_Trigger(temp.transform);    //播放控制面板显示控制
            });
        }
        #endregion

        #region PlayCtrl
        foreach (Button btn in play_Btns)
        {
            ButtonListener(btn, () =>
            {
                PlayPause_Ctrl();       //播放暂停控制
            });
        }

        foreach (Button btn in next_Btns)
        {
            ButtonListener(btn, () =>
            {
                PlayNextAction();       //播放下一个动作
            });
        }

        foreach (Button btn in previous_Btns)
        {
            ButtonListener(btn, () =>
            {
                PlayPreviousAction();       //上一个动作
            });
        }

        foreach (Button btn in fast_Btns)
        {
            ButtonListener(btn, () =>
            {
                // +1 and -1 are handed to GameManager.ChangePlaySpeed, which returns the new speed
                // that the rate labels show.
                ChangePlaySpeed(1);     //加速
            });
        }

        foreach (Button btn in slow_Btns)
        {
            ButtonListener(btn, () =>
            {
                ChangePlaySpeed(-1);    //减速
            });
        }
        #endregion

        // The panel starts out closed, and the next view-point click opens the selection panel.
        isTriggerPlayControl = false;
        isCanOpenSeePointPage = true;       //是否可以打开视角界面
    }

    /// <summary>
    /// 设置NowActionIndex
    /// </summary>
    public void setNowActionIndex(int nowindex)
    {
        NowActionIndex = nowindex;
    }

    /// <summary>
    /// 依据控制文件显示或关闭题库按钮
    /// </summary>
    /// <param name="showorclose"></param>
    public void ShowOrCloseTiku(string showorclose)
    {
        // Only the exact strings "0" and "1" act; any other value, null included, leaves the item
        // bank buttons as they are.
        if (showorclose == "0")
        {
            foreach (Button btn in itemBank_Btns)
            {
                btn.gameObject.SetActive(false);
            }
        }
        if (showorclose == "1")
        {
            foreach (Button btn in itemBank_Btns)
            {
                btn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 加载模型视角(来自PML课件数据)
    /// </summary>
    public IEnumerator Load_ModelView(ViewPoint_KeJian[] m_actionData, Sprite btnimage)
    {
        //每次加载课件后标记需要返回首页
        GameGlobal.m_NewCourseWareControl.isNeedBackHome = true;

        // Nothing is built if either array is null. A non-null array still needs at least one
        // view, because element 0 is read without a length check and becomes the default view that
        // Reset_KnowPage returns to.
        if (m_BtnDatas != null && m_actionData != null)
        {
            int viewButtonCount = m_actionData.Length;      //获取模型视角数量
            defaultViewData_PML = m_actionData[0];

            foreach (ModelViewData btnData in m_BtnDatas)
            {
                // Destroy removes the old buttons only at the end of the frame, so they still
                // exist while the new ones are added below.
                if (btnData.btnParent.childCount > 0)
                {
                    foreach (Transform child in btnData.btnParent)
                    {
                        Destroy(child.gameObject);
                    }
                }

                // A single view needs no picker, so the view-point buttons are hidden and the
                // switch and item bank buttons move to their positions for that case.
                if (m_actionData.Length > 1)
                {
                    ShowOrCloseView(true);
                    // The list is sized for views 1 to n-1 only. For example, 4 views with
                    // btnHeight 60 give 3 buttons and a height of 180.
                    btnData.btnParent.GetComponent<RectTransform>().sizeDelta = new Vector2(btnData.btnParent.GetComponent<RectTransform>().sizeDelta.x, btnData.btnHeight * (viewButtonCount - 1));

                    for (int i = 1; i < viewButtonCount; i++)
                    {
                        GameObject view_Btn = Instantiate(btnData.btnPrefab);
                        // Name and label carry the view's index, so button 2 is named "2", shows
                        // "视角2" and holds view 2.
                        view_Btn.name = i.ToString();
                        view_Btn.transform.SetParent(btnData.btnParent);
                        view_Btn.transform.localScale = Vector3.one;
                        view_Btn.transform.localRotation = Quaternion.Euler(Vector3.zero);
                        view_Btn.transform.FindChild("Image").GetComponent<Image>().sprite = btnimage;
                        view_Btn.transform.FindChild("Text").GetComponent<Text>().text = "视角" + i;
                        // ScreenPoint_Select reads this SeeViewData back from the clicked object
                        // to move the camera.
                        view_Btn.GetComponent<NewKeJian.Data.SeeViewData>().ViewPD = m_actionData[i];

                        EventTriggerListener.Get(view_Btn).onClick = ScreenPoint_Select;
                    }
                }
                else
                {
                    ShowOrCloseView(false);
                }
            }
            // Skipped once a step has been played, until Back_home clears the lock.
            if (isCanChangeTrans)
            {
                StartCoroutine(NewKeJian.Manager.GameManager._Instance.SetModelTransformPosAndScale(false,
                    defaultViewData_PML.angle.GetVector(), defaultViewData_PML.pos.GetVector()));
            }
        }
        // All the work happens before this single yield, so the buttons exist as soon as the
        // coroutine starts.
        yield return 1;
    }

    /// <summary>
    /// 加载模型视角(来自4D课件数据)
    /// </summary>
    public IEnumerator Load_ModelView(ViewPointData[] m_actionData, Sprite btnimage)
    {
        //每次加载课件后标记需要返回首页
        GameGlobal.m_NewCourseWareControl.isNeedBackHome = true;

        if (m_BtnDatas != null && m_actionData != null)
        {
            int viewButtonCount = m_actionData.Length;      //获取模型视角数量
            // Same steps as the PML overload, except the default view goes to defaultViewData and
            // the camera moves through SetModelTransfromPos.
            defaultViewData = m_actionData[0];

            foreach (ModelViewData btnData in m_BtnDatas)
            {
                if (btnData.btnParent.childCount > 0)
                {
                    foreach (Transform child in btnData.btnParent)
                    {
                        Destroy(child.gameObject);
                    }
                }

                if (m_actionData.Length > 1)
                {
                    ShowOrCloseView(true);
                    btnData.btnParent.GetComponent<RectTransform>().sizeDelta = new Vector2(btnData.btnParent.GetComponent<RectTransform>().sizeDelta.x, btnData.btnHeight * (viewButtonCount - 1));

                    for (int i = 1; i < viewButtonCount; i++)
                    {
                        GameObject view_Btn = Instantiate(btnData.btnPrefab);
                        view_Btn.name = i.ToString();
                        view_Btn.transform.SetParent(btnData.btnParent);
                        view_Btn.transform.localScale = Vector3.one;
                        view_Btn.transform.localRotation = Quaternion.Euler(Vector3.zero);
                        view_Btn.transform.FindChild("Image").GetComponent<Image>().sprite = btnimage;
                        view_Btn.transform.FindChild("Text").GetComponent<Text>().text = "视角" + i;
                        view_Btn.GetComponent<SeeViewData>().ViewPD = m_actionData[i];

                        EventTriggerListener.Get(view_Btn).onClick = ScreenPoint_Select;
                    }
                }
                else
                {
                    ShowOrCloseView(false);
                }
            }
            if (isCanChangeTrans)
            {
                StartCoroutine(NewKeJian.Manager.GameManager._Instance.SetModelTransfromPos(
                    false, defaultViewData.m_AngleVector, defaultViewData.m_PosVector));
            }
            Debug.Log("==ChangeTransLock==");
        }
        yield return 1;
    }

    /// <summary>
    /// 加载视角引导小锁
    /// </summary>
    public void ShowOrCloseView(bool showorclose)
    {

        // Load_ModelView calls this once per m_BtnDatas entry. The HomePageControl lookup and the
        // item bank move run once per view-point button, and not at all when seePoint_Btns is
        // empty.
        if (showorclose == false)
        {
            for (int j = 0; j < seePoint_Btns.Length; j++)
            {
                seePoint_Btns[j].gameObject.SetActive(false);
                FindObjectOfType<HomePageControl>().ChangeSwitchBtnPos(false);      //切换按钮位置复原
                ChangeTikuBtnPos(false);
            }
        }
        if (showorclose == true)
        {
            for (int j = 0; j < seePoint_Btns.Length; j++)
            {
                seePoint_Btns[j].gameObject.SetActive(true);
                FindObjectOfType<HomePageControl>().ChangeSwitchBtnPos(true);       //切换按钮上移
                ChangeTikuBtnPos(true);
            }
        }

    }

    #endregion

    #region Private Methods

    /// <summary>
    /// 按钮监听
    /// </summary>
    private void ButtonListener(Button btn, UnityEngine.Events.UnityAction action)
    {
        // Clearing first means a second Init_button run replaces the handler instead of adding
        // another. RemoveAllListeners only clears listeners added from script, not those set in
        // the Inspector.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(action);
    }

    /// <summary>
    /// 前往知识页面时重置页面状态
    /// </summary>
    public void Reset_KnowPage()
    {
        #region 重置播放按钮为播放状态
        foreach (Button btn in play_Btns)
        {
            btn.transform.GetComponent<Image>().sprite = play_Spr;      //重置播放按钮状态
        }
        #endregion

        #region 重置播放控制面板为不可见
        foreach (Button btn in trigger_Btn)
        {
            // Hidden by scale rather than deactivation, so the panel object and its CanvasGroup
            // stay active. playSelect ends up on the last trigger's panel.
            playSelect = btn.transform.parent.FindChild("Play_Ctrl");
            playSelect.localScale = Vector3.zero;    //重置显示或必影藏播放控制器按钮为0
        }
        isTriggerPlayControl = false;
        #endregion

        #region 重置倍率为可见
        foreach (Transform show in rateShows)
        {
            show.localScale = Vector3.one;
        }
        // ResetPlaySpeed also puts play_Spr back and shows the rate labels again.
        ResetPlaySpeed();
        #endregion

        // In modes other than these two cases only the UI is reset; the model and camera are left
        // alone.
        switch (GameGlobal.m_NewCourseWareControl.courseWareMode)
        {
            case NewCourseWareModes.NewFourDCourseWare:     //4D课件
                NewKeJian.Manager.GameManager._Instance.Reset();      //重置模型复位
                // Uses the view saved by the last 4D Load_ModelView. The PML branch below calls
                // the two-argument overload, without the leading false.
                StartCoroutine(NewKeJian.Manager.GameManager._Instance.SetModelTransfromPos(false, defaultViewData.m_AngleVector, defaultViewData.m_PosVector));       //摄像机角度及位置归正
                NewKeJian.Manager.GameManager._Instance.ResetPlayAction();        //重置播放动作

                break;
            case NewCourseWareModes.KeJian_PML:         //工训软课件
                NewKeJian.Manager.GameManager._Instance.Reset();    //重置模型复位
                StartCoroutine(NewKeJian.Manager.GameManager._Instance.SetModelTransfromPos(
                    defaultViewData_PML.angle.GetVector(), defaultViewData_PML.pos.GetVector()));
                NewKeJian.Manager.GameManager._Instance.ResetPlayAction();      //重置播放动作

                break;
        }

        #region 重置动作演示完毕后状态
        isActionOverShow = false;
        #endregion
    }

    /// <summary>
    /// 进入题库页面
    /// </summary>
    private void Access_ItemBank()
    {

    }

    /// <summary>
    /// 返回首页
    /// </summary>
    public void Back_home()
    {
        GameGlobal.m_NewCourseWareControl.isNeedBackHome = false;       //已经返回首页无需返回

        // Releases the camera lock set by the step buttons, so the next Load_ModelView may move
        // the camera again.
        isCanChangeTrans = true;

        switch (GameGlobal.m_NewCourseWareControl.courseWareMode)
        {
            case NewCourseWareModes.NewFourDCourseWare:     //4D课件

                NewKeJian.Manager.GameManager._Instance.Back_Home();      //模型复位，摄像机位置复原摄像机角度复原
                break;
            case NewCourseWareModes.KeJian_PML:             //工训软课件

                NewKeJian.Manager.GameManager._Instance.Back_Home();
                break;
        }
        ResetPlaySpeed();       //返回主页速度归正
        #region 重置动作演示完毕后状态
        isActionOverShow = false;
        #endregion

        #region 重置播放按钮为播放状态
        foreach (Button btn in trigger_Btn)
        {
            // isActionOverShow is already false, so forcing this flag true makes PlayCtrl_Trigger
            // take its hide branch: each trigger starts a fade to 0 rather than opening the panel.
            // With no trigger buttons the panel state stays as it was.
            isTriggerPlayControl = true;
            PlayCtrl_Trigger(btn.transform);    //播放控制面板显示控制
        }

        foreach (Button btn in play_Btns)
        {
            btn.transform.GetComponent<Image>().sprite = play_Spr;      //重置播放按钮状态
        }
        #endregion
    }

    /// <summary>
    /// 播放控制面板触发器
    /// </summary>
    private void PlayCtrl_Trigger(Transform playCtr)
    {
        // Works as a toggle. When closed, it shows this button's "Play_Ctrl" at full scale,
        // restarts the idle timer and fades in. When open, it fades out, unless a finished
        // demonstration is holding the panel open, in which case the click does nothing.
        if (isTriggerPlayControl == false)
        {
            playSelect = playCtr.parent.FindChild("Play_Ctrl");     //查找播放控制器
            isTriggerPlayControl = true;
            playSelect.localScale = Vector3.one;    //显示播放控制器

            #region 播放控制面板差值
            // Restarting the idle clock gives the user a fresh 3 seconds before Update starts the
            // fade-out.
            m_LastTime = Time.realtimeSinceStartup;
            waitTime = 0;
            isCanShowOrHidePlayCtrl = true;
            last_LerpTime = Time.realtimeSinceStartup;
            // lerpTime starts at zero, so the fade-in always runs its full two seconds from the
            // current alpha.
            targetValue = 1f;
            lerpTime = 0f;
            #endregion
        }
        else if (isTriggerPlayControl == true && isActionOverShow == false)     //当动作演示完且播放面板在显示时消除演示完毕事件
        {
            isTriggerPlayControl = false;
            isCanShowOrHidePlayCtrl = true;
            last_LerpTime = Time.realtimeSinceStartup;
            targetValue = 0f;
            lerpTime = 0f;
        }
    }

    /// <summary>
    /// 关闭或打开播放控制面板
    /// </summary>
    private void CloseOrOpenPlayCtrl(Vector3 vecScale)
    {
        // Update only ever calls this with zero, at the end of a fade-out.
        for (int i = 0, count = play_Ctrls.Length; i < count; i++)
        {
            play_Ctrls[i].localScale = vecScale;
        }
    }

    /// <summary>
    /// 动作列表按钮被点击事件
    /// </summary>
    public void WhenClickModelBtn()
    {
        foreach (Button btn in play_Btns)
        {
            btn.transform.GetComponent<Image>().sprite = play_Spr;      //重置播放按钮状态
        }

        #region 重置播放控制面板为不可见
        // Starts a fade-out without touching playSelect's scale; Update scales play_Ctrls to zero
        // once the fade completes.
        isCanShowOrHidePlayCtrl = true;
        last_LerpTime = Time.realtimeSinceStartup;
        targetValue = 0f;
        lerpTime = 0f;
        isTriggerPlayControl = false;
        #endregion

        #region 重置倍率为可见
        foreach (Transform show in rateShows)
        {
            show.localScale = Vector3.one;
        }
        ResetPlaySpeed();
        // Brings back the speed buttons that WhenActionEndShowPlayControl scaled to zero.
        foreach (Button btn in fast_Btns)
        {
            btn.transform.localScale = Vector3.one;
        }
        foreach (Button btn in slow_Btns)
        {
            btn.transform.localScale = Vector3.one;
        }
        #endregion

        #region 重置动作演示完毕后状态
        isActionOverShow = false;
        #endregion
    }

    /// <summary>
    /// 播放下个动作
    /// </summary>
    private void PlayNextAction()
    {
        // Set even when the step is refused, and in every mode.
        isCanChangeTrans = false;       //开始演示动画禁止改变视角
        switch (GameGlobal.m_NewCourseWareControl.courseWareMode)
        {
            case NewCourseWareModes.NewFourDCourseWare:     //4D课件
                // When GameManager allows a next action, the UI is reset first and then the action
                // is played. Otherwise every rate label shows the tip for one second.
                if (NewKeJian.Manager.GameManager._Instance.IsBackshowOrHideBtn(1))
                {
                    WhenClickModelBtn();    //重新显示系统UI
                    NewKeJian.Manager.GameManager._Instance.PlayNextAction();     //播放下个动作
                }
                else
                {
                    foreach (Transform show in rateShows)
                    {
                        string shownTip = tip;
                        if (LanguageController.Instant().isNeedChangeEnglish())
                        {
                            // tip itself is kept for the other language.
                            shownTip = tip_En;
                        }

                        show.GetChild(0).GetComponent<Text>().text = shownTip;
                    }
                    // RevertTip restores lastTip, so the label returns to the current speed text
                    // rather than always "1x". Invoke finds the method by name, so the string must
                    // match RevertTip exactly.
                    Invoke("RevertTip", 1f);
                }
                break;
            case NewCourseWareModes.KeJian_PML:         //工训软课件
                if (NewKeJian.Manager.GameManager._Instance.IsBackshowOrHideBtn(1))
                {
                    WhenClickModelBtn();    //重新显示系统UI
                    NewKeJian.Manager.GameManager._Instance.PlayNextAction();     //播放下个动作
                }
                else
                {
                    foreach (Transform show in rateShows)
                    {
                        string shownTip = tip;
                        if (LanguageController.Instant().isNeedChangeEnglish())
                        {
                            shownTip = tip_En;
                        }

                        show.GetChild(0).GetComponent<Text>().text = shownTip;
                    }
                    Invoke("RevertTip", 1f);
                }
                break;
        }
    }

    /// <summary>
    /// 恢复提示信息
    /// </summary>
    private void RevertTip()
    {
        // Every label gets the same lastTip, which is empty after a demonstration has ended.
        foreach (Transform show in rateShows)
        {
            show.GetChild(0).GetComponent<Text>().text = lastTip;
        }
    }

    /// <summary>
    /// 播放上个动作
    /// </summary>
    private void PlayPreviousAction()
    {
        // Same flow as PlayNextAction, with -1 asking GameManager whether a previous action
        // exists.
        isCanChangeTrans = false;       //开始演示动画禁止改变视角
        switch (GameGlobal.m_NewCourseWareControl.courseWareMode)
        {
            case NewCourseWareModes.NewFourDCourseWare:     //4D课件
                if (NewKeJian.Manager.GameManager._Instance.IsBackshowOrHideBtn(-1))
                {
                    WhenClickModelBtn();    //重新显示系统UI
                    NewKeJian.Manager.GameManager._Instance.PlayPreviousAction();     //播放上个动作
                }
                else
                {
                    foreach (Transform show in rateShows)
                    {
                        string shownTip = tip;
                        if (LanguageController.Instant().isNeedChangeEnglish())
                        {
                            shownTip = tip_En;
                        }

                        show.GetChild(0).GetComponent<Text>().text = shownTip;
                    }
                    Invoke("RevertTip", 1f);
                }
                break;
            case NewCourseWareModes.KeJian_PML:         //工训软课件

                if (NewKeJian.Manager.GameManager._Instance.IsBackshowOrHideBtn(-1))
                {
                    WhenClickModelBtn();    //重新显示系统UI
                    NewKeJian.Manager.GameManager._Instance.PlayPreviousAction();     //播放上个动作
                }
                else
                {
                    foreach (Transform show in rateShows)
                    {
                        string shownTip = tip;
                        if (LanguageController.Instant().isNeedChangeEnglish())
                        {
                            shownTip = tip_En;
                        }

                        show.GetChild(0).GetComponent<Text>().text = shownTip;
                    }
                    Invoke("RevertTip", 1f);
                }
                break;
        }
    }

    /// <summary>
    /// 播放（暂停）控制
    /// </summary>
    private void PlayPause_Ctrl()
    {
        // Stays false in any other mode, which the branch below treats as not paused.
        bool result = false;
        switch (GameGlobal.m_NewCourseWareControl.courseWareMode)
        {
            case NewCourseWareModes.NewFourDCourseWare:
                result = NewKeJian.Manager.GameManager._Instance.ToggleStop();        //暂停
                break;
            case NewCourseWareModes.KeJian_PML:
                result = NewKeJian.Manager.GameManager._Instance.ToggleStop();        //暂停
                break;
        }

        if (!isActionOverShow)      //如果当前没有播放结束动作
        {
            // A true result from ToggleStop counts as paused: pause_Spr is shown and the rate
            // labels are hidden until play resumes.
            if (result)            //是否是暂停状态
            {
                foreach (Button btn in play_Btns)
                {
                    btn.transform.GetComponent<Image>().sprite = pause_Spr;     //按钮变为播放
                }

                foreach (Transform show in rateShows)
                {
                    show.localScale = Vector3.zero;
                }
            }
            else
            {
                foreach (Button btn in play_Btns)
                {
                    btn.transform.GetComponent<Image>().sprite = play_Spr;      //按钮变为暂停
                }

                foreach (Transform show in rateShows)
                {
                    show.localScale = Vector3.one;
                }
            }
            // Any play or pause click counts as activity and restarts the 3-second idle timer.
            waitTime = 0;
        }
        else
        {
            // After a demonstration has ended, the button replays the action at NowActionIndex
            // from idle instead of toggling. It then closes the panel at once by scale and also
            // starts a fade-out.
            isActionOverShow = false;
            NewKeJian.Manager.GameManager._Instance.BackToIdle();
            // NowActionIndex is the point GameManager.PlayAction played last.
            NewKeJian.Manager.GameManager._Instance.PlayAction(NowActionIndex);
            foreach (Button btn in play_Btns)
            {
                btn.transform.GetComponent<Image>().sprite = play_Spr;      //按钮变为播放
            }
            foreach (Button btn in trigger_Btn)
            {
                playSelect = btn.transform.parent.FindChild("Play_Ctrl");     //查找播放控制器
                playSelect.localScale = Vector3.zero;    //关闭显示
            }
            foreach (Transform show in rateShows)
            {
                show.localScale = Vector3.one;
            }
            #region 播放控制面板差值
            isCanShowOrHidePlayCtrl = true;
            last_LerpTime = Time.realtimeSinceStartup;
            targetValue = 0f;
            lerpTime = 0f;
            #endregion
            ResetPlaySpeed();
            isTriggerPlayControl = false;
        }

    }

    /// <summary>
    /// 改变播放速度
    /// </summary>
    /// <param name="index"></param>
    private void ChangePlaySpeed(int index)
    {
        // Stays 1 in modes other than the two handled ones, so the labels then read "1x".
        float speed = 1f;
        switch (GameGlobal.m_NewCourseWareControl.courseWareMode)
        {
            case NewCourseWareModes.NewFourDCourseWare:

                speed = NewKeJian.Manager.GameManager._Instance.ChangePlaySpeed(index);       //播放速度调整
                break;
            case NewCourseWareModes.KeJian_PML:
                speed = NewKeJian.Manager.GameManager._Instance.ChangePlaySpeed(index);       //播放速度调整

                break;
        }

        // Stored so that RevertTip can restore this text after a boundary tip; for example, a
        // returned speed of 1.5 gives "1.5x".
        lastTip = speed.ToString() + "x";
        foreach (Transform show in rateShows)
        {
            show.GetChild(0).GetComponent<Text>().text = speed.ToString() + "x";
        }

        // A speed click keeps the panel open for another 3 seconds.
        waitTime = 0;
    }

    /// <summary>
    /// 重置播放倍率
    /// </summary>
    private void ResetPlaySpeed()
    {
        switch (GameGlobal.m_NewCourseWareControl.courseWareMode)
        {
            case NewCourseWareModes.NewFourDCourseWare:     //4D课件

                NewKeJian.Manager.GameManager._Instance.ResetSpeed();          //播放速度重置
                break;
            case NewCourseWareModes.KeJian_PML:             //工训软课件

                NewKeJian.Manager.GameManager._Instance.ResetSpeed();
                break;
        }

        // "1x" also becomes lastTip. Resetting the play sprite and showing the labels gives
        // callers the full unpaused look in one call.
        lastTip = "1x";
        foreach (Transform show in rateShows)
        {
            show.GetChild(0).GetComponent<Text>().text = "1x";
        }

        foreach (Button btn in play_Btns)
        {
            btn.transform.GetComponent<Image>().sprite = play_Spr;      //按钮变为暂停
        }

        foreach (Transform show in rateShows)
        {
            show.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 人声开关
    /// </summary>
    private void Toggle_Voice()
    {
        // In modes other than the two cases nothing is toggled, and the sound sprites are shown.
        bool isMute = false;
        switch (GameGlobal.m_NewCourseWareControl.courseWareMode)
        {
            case NewCourseWareModes.NewFourDCourseWare:     //4D课件
                isMute = NewKeJian.Manager.GameManager._Instance.ToggleAudioMute();
                break;
            case NewCourseWareModes.KeJian_PML:             //工训软课件
                isMute = NewKeJian.Manager.GameManager._Instance.ToggleAudioMute();
                break;
        }

        // A true result from ToggleAudioMute means muted.
        if (isMute)
        {
            ChangeButtonSprite(voice_Btns, m_Sprite_muteVoice);
        }
        else
        {
            ChangeButtonSprite(voice_Btns, m_Sprite_soundVoice);
        }
    }

    /// <summary>
    /// 背景音乐开关
    /// </summary>
    private void Toggle_BGM()
    {
        bool isMute = false;
        switch (GameGlobal.m_NewCourseWareControl.courseWareMode)
        {
            case NewCourseWareModes.NewFourDCourseWare:     //4D课件
                isMute = NewKeJian.Manager.GameManager._Instance.ToggleBGMMute();
                break;
            case NewCourseWareModes.KeJian_PML:             //工训软课件
                isMute = NewKeJian.Manager.GameManager._Instance.ToggleBGMMute();
                break;
        }

        if (isMute)
        {
            ChangeButtonSprite(BGM_Btns, m_Sprite_muteBGM);
        }
        else
        {
            ChangeButtonSprite(BGM_Btns, m_Sprite_soundBGM);
        }
    }

    /// <summary>
    /// 选择视角
    /// </summary>
    private void Screen_Select()
    {
        // The flag means the next call opens. Starting at true, the first click opens the panel
        // and sets it false, and the second click closes it and sets it true.
        if (isCanOpenSeePointPage)      //可以打开视角选择界面
        {
            foreach (Transform a in seePointSelects)        //显示选择界面
            {
                a.localScale = Vector3.one;
            }
        }
        else
        {
            foreach (Transform a in seePointSelects)        //关闭选择界面
            {
                a.localScale = Vector3.zero;
            }
        }
        isCanOpenSeePointPage = !isCanOpenSeePointPage;
    }

    /// <summary>
    /// 选择视角点标定时触发
    /// </summary>
    private void ScreenPoint_Select(GameObject button)
    {
        // Closing here and setting the flag true keeps Screen_Select's toggle in step, so the next
        // view-point click opens the panel.
        isCanOpenSeePointPage = true;       //可以打开选择界面
        foreach (Transform a in seePointSelects)        //关闭选择界面
        {
            a.localScale = Vector3.zero;
        }

        switch (GameGlobal.m_NewCourseWareControl.courseWareMode)
        {
            case NewCourseWareModes.NewFourDCourseWare:     //4D课件
                // Reads the view that Load_ModelView stored on the clicked button. Unlike
                // Load_ModelView, this does not check isCanChangeTrans, so picking a view moves
                // the camera even after steps have been played.
                ViewPointData viewData = button.GetComponent<SeeViewData>().ViewPD;
                StartCoroutine(NewKeJian.Manager.GameManager._Instance.SetModelTransfromPos(false,
                    viewData.m_AngleVector,
                    viewData.m_PosVector));

                break;
            case NewCourseWareModes.KeJian_PML:             //工训软课件
                ViewPoint_KeJian viewData2 = button.GetComponent<NewKeJian.Data.SeeViewData>().ViewPD;

                StartCoroutine(NewKeJian.Manager.GameManager._Instance.SetModelTransfromPos(
                    viewData2.angle.GetVector(), viewData2.pos.GetVector()));
                break;
        }
    }

    /// <summary>
    /// 更换按钮图片
    /// </summary>
    /// <param name="buttons"></param>
    /// <param name="sprite_Btn"></param>
    private void ChangeButtonSprite(Button[] buttons, Sprite sprite_Btn)
    {
        foreach (Button btn in buttons)
        {
            btn.GetComponent<Image>().sprite = sprite_Btn;
        }
    }

    private void Update()
    {
        #region 播放功能面板被点击开启后在一定时间无人操作则自动关闭
        // The idle timer runs only while the panel is open and not held by a finished
        // demonstration.
        if (isTriggerPlayControl == true && isActionOverShow == false)
        {
            // Real time is used, so the 3 seconds pass regardless of Time.timeScale.
            float tempTime = Time.realtimeSinceStartup - m_LastTime;
            waitTime += tempTime;
            m_LastTime = Time.realtimeSinceStartup;
            // At 60 frames per second, for example, this fires after about 180 frames without a
            // resetting click.
            if (waitTime >= 3)
            {
                isTriggerPlayControl = false;
                isCanShowOrHidePlayCtrl = true;
                last_LerpTime = Time.realtimeSinceStartup;
                targetValue = 0f;
                lerpTime = 0f;
            }
        }
        #endregion

        #region 播放功能面板差值
        if (isCanShowOrHidePlayCtrl)     //在可以差值的前提下进行差值
        {
            // Real time since the last frame, so the fade takes 2 real seconds at any time scale.
            float tempValue = Time.realtimeSinceStartup - last_LerpTime;
            lerpTime += tempValue;
            last_LerpTime = Time.realtimeSinceStartup;

            for (int i = 0; i < play_Ctrls.Length; i++)
            {
                // Lerp starts from the current alpha, not from the fade's start, so the remaining
                // gap closes faster as the fade goes on. After 1 second the factor is 0.5, and at
                // 2 seconds it reaches 1.
                play_Ctrls[i].GetComponent<CanvasGroup>().alpha = Mathf.Lerp(play_Ctrls[i].GetComponent<CanvasGroup>().alpha, targetValue, lerpTime * 0.5f);
            }
            // A fade-in leaves the scales as they are; only a fade-out ends by scaling play_Ctrls
            // to zero and restoring the speed buttons.
            if (lerpTime >= 2f)
            {
                isCanShowOrHidePlayCtrl = false;
                if (targetValue <= 0)
                {
                    CloseOrOpenPlayCtrl(Vector3.zero);
                    foreach (Button btn in fast_Btns)
                    {
                        btn.transform.localScale = Vector3.one;
                    }
                    foreach (Button btn in slow_Btns)
                    {
                        btn.transform.localScale = Vector3.one;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// 切换题库按钮位置
    /// </summary>
    /// <param name="ShowOrHide"></param>
    public void ChangeTikuBtnPos(bool ShowOrHide)
    {
        // Only x changes: PosxNoSeePoint when the view-point buttons are hidden, PosxHaveSeePoint
        // when they are shown.
        if (ShowOrHide == false)
        {
            foreach (Button btn in itemBank_Btns)
            {
                btn.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(tikuPosx.PosxNoSeePoint, btn.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
            }
        }
        if (ShowOrHide == true)
        {
            foreach (Button btn in itemBank_Btns)
            {
                btn.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(tikuPosx.PosxHaveSeePoint, btn.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
            }
        }
    }

    /// <summary>
    /// 当动作演示结束后显示播放控制面板
    /// </summary>
    public void WhenActionEndShowPlayControl()
    {
        // Clearing isTriggerPlayControl first makes PlayCtrl_Trigger take its show branch for
        // every trigger button that is active in the hierarchy.
        if (isActionOverShow == false)      //阻止重复调用
        {
            isActionOverShow = true;
            isTriggerPlayControl = false;

            foreach (Button btn in trigger_Btn)
            {
                if (btn.gameObject.activeInHierarchy)
                {
                    PlayCtrl_Trigger(btn.transform);    //播放控制面板显示控制
                }
            }

            foreach (Button btn in play_Btns)
            {
                btn.transform.GetComponent<Image>().sprite = pause_Spr;      //按钮变为暂停
            }

            // An empty lastTip stops a pending RevertTip from putting a speed back onto the
            // cleared labels.
            lastTip = string.Empty;
            foreach (Transform show in rateShows)
            {
                show.GetChild(0).GetComponent<Text>().text = string.Empty;
            }
            // The speed buttons are scaled to zero; WhenClickModelBtn or a finished fade-out
            // brings them back.
            foreach (Button btn in fast_Btns)
            {
                btn.transform.localScale = Vector3.zero;
            }
            foreach (Button btn in slow_Btns)
            {
                btn.transform.localScale = Vector3.zero;
            }

            // Set again so the panel counts as open even when no trigger button is active and
            // PlayCtrl_Trigger never ran. With isActionOverShow true, Update will not hide it.
            isTriggerPlayControl = true;
        }
    }

    /// <summary>
    /// 离开界面回到首页重置动作演示结束标记
    /// </summary>
    public void HasDoSwitch(bool ishomepage)
    {
        // Clearing the flag first lets WhenActionEndShowPlayControl pass its guard, so leaving for
        // a non-home page after a finished demonstration rebuilds the ended-state panel. On the
        // home page, or with no finished demonstration, nothing happens.
        if (!ishomepage && isActionOverShow)
        {
            isActionOverShow = false;
            WhenActionEndShowPlayControl();
        }
    }
    #endregion
}
