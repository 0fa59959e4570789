/*
 * Drives one courseware session: it loads the JSON configuration and assets, keeps the ordered
 * list of knowledge actions and the index of the current one, and places the 3D model for each
 * view. Awake publishes the instance in _Instance and finds the actor, model-button player and
 * gyro script. Init_UI must run before loading, because StartLoad uses the home page and knowledge
 * controls. Init_Model needs the home view data that loading fills in. Playback speed and pause go
 * through Time.timeScale using a fixed speed table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using NewKeJian.Data;
using System.Linq;
using UnityEngine.EventSystems;
using System;
using CyriZo.Resource;
namespace NewKeJian.Manager
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the audio player and model buttons reach the manager through it, so it is
        /// null until this component awakes.
        /// </summary>
        public static GameManager _Instance;
        private KeJianData m_KeJianData = null;
        private List<ActionData_KeJian> m_ActionDatas_KeJian;

        /// <summary>
        /// -1 means no knowledge action is selected (idle or home); otherwise it is an index into
        /// m_ActionDatas_KeJian.
        /// </summary>
        [HideInInspector] public int m_CurrentActionIndex = -1;
        private Actor_KeJian m_Actor;
        private ModelBtnActPlayer_KeJian m_ModelBtnActPlayer;

        /// <summary>
        /// Selectable playback speeds; m_SpeedIndex points into this table, and its middle entry
        /// (index 3) is normal 1x speed.
        /// </summary>
        private float[] m_Speeds = new float[] { 0.125f, 0.25f, 0.5f, 1, 2, 4, 8 };
        private int m_SpeedIndex;
        private EventSystem m_EventSystem;

        public GameObject nowKnowledgePage;

        private ViewPoint_KeJian m_ModelHomeData;
        private HomePageControl m_HomePageControl;

        private KnowledgeButtonControl m_KnowledgeControl;
        
        public Actor_KeJian Actor { get { return m_Actor; } }

        public HomePageControl HomePageControl { get { return m_HomePageControl; } }

        private GyroGameUpdate m_gyrogameupdate;

        private GameObject fourDModel;

        private void Awake()
        {
            _Instance = this;
            // The EventSystem current at Awake is kept for IsOnUI.
            m_EventSystem = EventSystem.current;
            Init();
        }

        private void Init()
        {
            m_gyrogameupdate = Camera.main.GetComponent<GyroGameUpdate>();
            m_Actor = GameObject.Find("Actor").GetComponent<Actor_KeJian>();
            m_ModelBtnActPlayer = GameObject.Find("ModelBtnPlayer").gameObject.GetComponent<ModelBtnActPlayer_KeJian>();
            // 7 / 2 = 3, the 1x entry.
            m_SpeedIndex = m_Speeds.Length / 2;
        }
        public void Init_UI()
        {
            GameObject CourseWarePageObj = GameObject.Find("NewCourseWarePage");
            m_HomePageControl = CourseWarePageObj.GetComponent<HomePageControl>();
            m_KnowledgeControl = CourseWarePageObj.GetComponent<KnowledgeButtonControl>();
        }

        /// <summary>
        /// Needs Init_UI and a finished load first, since it reads m_HomePageControl.ScreenState
        /// and m_ModelHomeData. The given object becomes the model that every transform method
        /// below acts on.
        /// </summary>
        public void Init_Model(GameObject fbx)
        {
            GameGlobal.m_mxrsdkfunction.SwitchToGyroTrackingMode();
            fourDModel = fbx;
            fourDModel.transform.localScale = Vector3.one;
            SetModelTransform m_setmodeltransform = fourDModel.GetComponent<SetModelTransform>();
            // SetModelTransform is added only when missing, and only then is the screen-state
            // position swap applied here.
            if (m_setmodeltransform == null)
            {
                fourDModel.AddComponent<SetModelTransform>();
                m_setmodeltransform = fourDModel.GetComponent<SetModelTransform>();
                ResetHomePageModeTrans(m_HomePageControl.ScreenState);
            }
            // A gesture component is added in both cases; without gyro support it is switched to
            // gesture mode 3.
            if (m_gyrogameupdate.gyroBool)
            {
                fourDModel.AddComponent<GestureControlForARGyro>();
                m_setmodeltransform.setIsSupportGyro = true;
            }
            else
            {    
                fourDModel.AddComponent<GestureControlForARGyro>();
                GestureControlForARGyro gestureControlForARGyro = fourDModel.GetComponent<GestureControlForARGyro>();
                if (gestureControlForARGyro != null)
                {
                    gestureControlForARGyro.switchGestureMode(3);
                }
                m_setmodeltransform.setIsSupportGyro = false;
            }
            fourDModel.AddComponent<FourDExperienceModelControl>();
            // Last step: place the model at the home view's angle and position with look-at
            // enabled.
            StartCoroutine(SetModelTransformPosAndScale(true, m_ModelHomeData.angle.GetVector(), m_ModelHomeData.pos.GetVector()));
        }

        /// <summary>
        /// 设置模型的transform
        /// </summary>
        public IEnumerator SetModelTransformPosAndScale(bool isTrue, Vector3 rotAng, Vector3 m_Pos)
        {
            // Places the model at a view: the target rotation and position go into
            // SetModelTransform, then rotation and scale are reinitialised a frame later and the
            // yaw is aligned with the camera.
            MDLog.Log("modelpos======xyz" + m_Pos);
            // Set to 1 so the ResetHomePageModeTrans call below swaps x and y of the new position
            // whenever the screen state is anything but 1.
            last_ScreenIndex = 1;
            FourDExperienceModelControl m_fourdexperiencemodelcontrol = fourDModel.GetComponent<FourDExperienceModelControl>();
            if (m_fourdexperiencemodelcontrol != null)
            {
                SetModelTransform m_setmodeltransform = fourDModel.GetComponent<SetModelTransform>();
                m_setmodeltransform.rot = rotAng;
                m_setmodeltransform.pos = m_Pos;
                ResetHomePageModeTrans(m_HomePageControl.ScreenState);
                m_fourdexperiencemodelcontrol.StopUpdateModelTransformPos();
                m_fourdexperiencemodelcontrol.islookTransformPos = isTrue;
                // Yielding a plain value waits one frame, giving the stop and the look-at flag a
                // frame to apply before rotation and scale are reinitialised.
                yield return 2;
                m_fourdexperiencemodelcontrol.InitModelTransformRotAndScale();
                //ar相机的y旋转轴+模型的y旋转轴=模型渲染出来的y轴的Rotation
                float cam_Ang = Camera.main.transform.eulerAngles.y;
                // The rendered yaw is camera yaw plus model yaw, wrapped once into 0 to 360:
                // camera 350 plus model 30 gives 380, stored as 20; camera 10 plus model -40 gives
                // -30, stored as 330.
                float ang = cam_Ang + rotAng.y;

                if (ang > 360)
                {
                    ang -= 360;
                }
                else if (ang < 0)
                {
                    ang += 360;
                }
                fourDModel.transform.eulerAngles = new Vector3(0,ang,0);
            }
        }
        /// <summary>
        /// 设置模型的transform的pos
        /// </summary>
        public IEnumerator SetModelTransfromPos(Vector3 rotAng, Vector3 m_Pos)
        {
            // Same placement as above but with look-at off and only rotation reinitialised;
            // PlayAction uses it when an action switches view.
            last_ScreenIndex = 1;
            FourDExperienceModelControl m_fourdexperiencemodelcontrol = fourDModel.GetComponent<FourDExperienceModelControl>();
            if (m_fourdexperiencemodelcontrol != null)
            {
                SetModelTransform m_setmodeltransform = fourDModel.GetComponent<SetModelTransform>();
                m_setmodeltransform.rot = rotAng;
                m_setmodeltransform.pos = m_Pos;

                ResetHomePageModeTrans(m_HomePageControl.ScreenState);
                m_fourdexperiencemodelcontrol.StopUpdateModelTransformPos();
                m_fourdexperiencemodelcontrol.islookTransformPos = false;
                yield return 2;
                m_fourdexperiencemodelcontrol.InitModelTransformRot();
                float new_Ang = fourDModel.transform.eulerAngles.y;
                // Tilt correction: when the yaw is under 180 and the camera's up vector leans back
                // (z below -0.25) while pointing up (y above 0.25), the yaw shifts by the angle
                // between that vector flattened to the x-y plane and world up, minus 15. Up (0.3,
                // 0.8, -0.5) flattens to (0.3, 0.8, 0), about 20.6 degrees from up, so the yaw
                // grows by about 5.6; with x = 0 it drops by 15.
                if (new_Ang < 180)
                {
                    Vector3 camVec = Camera.main.transform.up;
                    if (camVec.z < -0.25f && camVec.y > 0.25f)
                    {
                        camVec = new Vector3(camVec.x, camVec.y, 0);
                        new_Ang += Vector3.Angle(camVec, Vector3.up) - 15;
                        fourDModel.transform.eulerAngles = new Vector3(0, new_Ang, 0);
                    }
                }
        }              
        }

        private int last_ScreenIndex;
        /// <summary>
        /// Swaps x and y of the stored model position when the screen state differs from the last
        /// one applied, e.g. (1, 2, 3) becomes (2, 1, 3); repeating the same state does nothing,
        /// and nothing happens before a model is set.
        /// </summary>
        public void ResetHomePageModeTrans(int screenIndex)
        {
            if (fourDModel && screenIndex != last_ScreenIndex)
            {
                last_ScreenIndex = screenIndex;
                SetModelTransform m_setmodeltransform = fourDModel.GetComponent<SetModelTransform>();
                Vector3 v3 = new Vector3(m_setmodeltransform.pos.y, m_setmodeltransform.pos.x, m_setmodeltransform.pos.z);
                m_setmodeltransform.pos = v3;
            }
        }
        /// <summary>
        /// Overload of the view placement above that lets the caller choose the look-at flag.
        /// </summary>
        public IEnumerator SetModelTransfromPos(bool isTrue, Vector3 rotAng, Vector3 m_Pos)
        {
            last_ScreenIndex = 1;
            FourDExperienceModelControl m_fourdexperiencemodelcontrol = fourDModel.GetComponent<FourDExperienceModelControl>();
            if (m_fourdexperiencemodelcontrol != null)
            {
                SetModelTransform m_setmodeltransform = fourDModel.GetComponent<SetModelTransform>();
                
                m_setmodeltransform.rot = rotAng;
                m_setmodeltransform.pos = m_Pos;

                ResetHomePageModeTrans(m_HomePageControl.ScreenState);

                // 看向目标
                m_fourdexperiencemodelcontrol.StopUpdateModelTransformPos();
                m_fourdexperiencemodelcontrol.islookTransformPos = isTrue;
                yield return 2;
                m_fourdexperiencemodelcontrol.InitModelTransformRot();
                float new_Ang = fourDModel.transform.eulerAngles.y;
                if (new_Ang < 180)
                {
                    Vector3 camVec = Camera.main.transform.up;
                    if (camVec.z < -0.25f && camVec.y > 0.25f)
                    {
                        camVec = new Vector3(camVec.x, camVec.y, 0);
                        new_Ang += Vector3.Angle(camVec, Vector3.up) - 15;
                        fourDModel.transform.eulerAngles = new Vector3(0, new_Ang, 0);
                    }
                }
            }
        }
        //保存后调用脚本 
        public void SetModelTransformPos()
        {
            // Copies the stored SetModelTransform position into the model control's GetPos; does
            // nothing until a model with a FourDExperienceModelControl exists.
            if (fourDModel)
            {
                FourDExperienceModelControl m_fourdexperiencemodelcontrol = fourDModel.GetComponent<FourDExperienceModelControl>();
                if (m_fourdexperiencemodelcontrol != null)
                {
                    SetModelTransform m_setmodeltransform = fourDModel.GetComponent<SetModelTransform>();
                    m_fourdexperiencemodelcontrol.GetPos = m_setmodeltransform.pos;
                }
            }
        }
        /// <summary>
        /// Enables or disables the gesture component on the model; Init_Model must have set the
        /// model first.
        /// </summary>
        public void CLoseOrOpenShouShi(bool isTrue)
        {
            ///手势操作脚本是否关闭
            GestureControlForARGyro gestureControlForARGyro = fourDModel.GetComponent<GestureControlForARGyro>();
            if (gestureControlForARGyro != null)
            {
                gestureControlForARGyro.enabled = isTrue;
            }
        }

        public void CloseOrShowUI(int showorclose)
        {
            // 1 shows the page hidden by an earlier 0; 0 finds the active KnowledgePage
            // (GameObject.Find skips inactive objects), hides and remembers it, then signals after
            // 0.1 s that a screenshot can be taken; other values do nothing.
            if (showorclose == 1 && nowKnowledgePage != null)
            {
                nowKnowledgePage.SetActive(true);
            }
            if (showorclose == 0)
            {
                nowKnowledgePage = GameObject.Find("KnowledgePage");
                nowKnowledgePage.SetActive(false);
                StartCoroutine(msgCloseSuess());      
            }
        }
        IEnumerator msgCloseSuess()
        {
            yield return new WaitForSeconds(0.1f);
            GameInteraction.MsgCanDoScreenShot();
        }
        //调用StartLoad()方法
        public void OnReceivePath(string modelEffUrl, string customResUrl)
        {
            StartCoroutine(StartLoad(modelEffUrl, customResUrl, Actor));
        }
        private IEnumerator StartLoad(string modelEffUrl, string customResUrl, CyriZo.Player.BaseActor actor)
        {
            // The image player must find its UIImageManager before any clip data can play.
            m_Actor.transform.GetComponentInChildren<ImagePlayer_KeJian>().init();
            ///加载KeJianData配置文件
            WWW www = new WWW(customResUrl + "/KeJianData.Nml");
            yield return www;
            // On a read error the data and asset loading are skipped, but BackToIdle and the model
            // transform setup below still run.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("读取课件配置文件错误： " + www.error);
            }
            else
            {
                m_KeJianData = JsonMapper.ToObject<KeJianData>(www.text);
                // LitJson 不能给 KeyValuePair 的 Key、Value 赋值，模型按钮的动作数据从 JSON 里取回
                JsonData modelBtnJson = JsonMapper.ToObject(www.text)["modelBtnDatas"];
                for (int i = 0; i < m_KeJianData.modelBtnDatas.Count; i++)
                    for (int j = 0; j < m_KeJianData.modelBtnDatas[i].actDatas.Count; j++)
                        m_KeJianData.modelBtnDatas[i].actDatas[j] = new KeyValuePair<string, string>(modelBtnJson[i]["actDatas"][j]["Key"].ToString(), modelBtnJson[i]["actDatas"][j]["Value"].ToString());
                //获取idle的名称
                int idleIndex = m_KeJianData.animDatas.idleAnimIndex;
                // The idle animation name comes from animClipInfoDatas at idleAnimIndex; an index
                // outside that list throws.
                m_Actor.m_IdleAnimName = m_KeJianData.animDatas.animClipInfoDatas[idleIndex].animClipName;
                ///加载课件所需要的AB包资源
                yield return StartCoroutine(ResourcesManager._Instance.LoadNetworkResources<CyriZo.Player.BaseAvatar>(modelEffUrl, customResUrl, m_KeJianData.animDatas, actor));
                // Runs only after the asset bundles have fully loaded; the animation play hook is
                // registered only after this finishes.
                yield return StartCoroutine(InitKeJianAssets(m_KeJianData.actionDatas, m_KeJianData.camViewData, m_KeJianData.modelBtnDatas,customResUrl));
                RegisterAnimPlayAction();
            }
            www.Dispose();
            // Ends every load in the idle state at 1x speed with no action selected.
            BackToIdle();
            GameGlobal.m_NewCourseWareControl.Init_ModelTransform(m_Actor.gameObject);
        }

        private IEnumerator InitKeJianAssets(List<ActionData_KeJian> actionDataList, CameraViewData_KeJian camViewData, List<ModelBtnData_KeJian> modelBtnDataList,string customUrl)
        {
            // Image loading starts first and runs alongside the view-data and button setup; this
            // method finishes only when it completes.
            Coroutine actionYield = StartCoroutine(InitAction(actionDataList, customUrl + "/UIArtRes/ButtonImages"));

            ///所需要的视角数据
            m_ModelHomeData = camViewData.anglePosLimit.idleViewData;

            m_ModelBtnActPlayer.Init(modelBtnDataList);
            yield return actionYield;
        }
        private IEnumerator InitAction(List<ActionData_KeJian> actionDataList, string uiBtnImgUrl)
        {
            m_ActionDatas_KeJian = actionDataList;
            // Images load one at a time in list order; an action with no image name is logged and
            // skipped, and a failed download is logged and leaves that action without an image.
            for (int i = 0; i < actionDataList.Count; i++)
            {
                //读取UI图片
                if (string.IsNullOrEmpty(actionDataList[i].btnImgName))
                {
                    Debug.LogError("知识点图片缺少： " + actionDataList[i].actionName);
                    continue;
                }
                string url = uiBtnImgUrl + "/" + actionDataList[i].btnImgName;
                WWW www = new WWW(url);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("读取UI图片错误： " + www.error);
                }
                else
                {
                    actionDataList[i].SetBtnImage(www.texture);
                }
                www.Dispose();
            }
            //课件亮点UI初始化
            yield return StartCoroutine(m_HomePageControl.Init_HomePage(actionDataList));
            //知识点UI界面
            m_KnowledgeControl.Init_button();
            // Reached only after every image request and the home page setup have finished.
            GameGlobal.m_NewCourseWareControl.ShowOrCloseTiku("0");
        }
        private void RegisterAnimPlayAction()
        {
            // Every animation the actor starts opens the model buttons tied to that animation's
            // name.
            Actor.ReigsterAnimPlayAction(new UnityEngine.Events.UnityAction(() => { m_ModelBtnActPlayer.OpenBtn(Actor.m_CurrentAnimName); }));
        }

        public void PlayAction(ActionData_KeJian data)
        {
            m_Actor.PlayAnimation(data.isAnimLoop, data.GetAnimString());
            // Plays without changing m_CurrentActionIndex, as model buttons need; the model moves
            // only when a first camera view exists and ViewPoint_KeJian.IsNull rejects it as
            // empty.
            if (data.camData.Length > 0 && !ViewPoint_KeJian.IsNull(data.camData[0]))
            {
                ///旋转镜头到当前知识点的视角
                StartCoroutine(SetModelTransfromPos(data.camData[0].angle.GetVector(), data.camData[0].pos.GetVector()));
            }
        }
        public void PlayAction(int actionIndex)
        {
            // Out-of-range indices, including -1, are logged and ignored.
            if (actionIndex < 0 || actionIndex >= m_ActionDatas_KeJian.Count)
            {
                Debug.LogError("Not Correct ActionIndex: " + actionIndex);
                return;
            }
            ActionData_KeJian data = m_ActionDatas_KeJian[actionIndex];
            m_CurrentActionIndex = actionIndex;
            m_KnowledgeControl.setNowActionIndex(actionIndex);
            m_Actor.isMainMenu = false;
            // 没有解说的知识点，解说视为已结束
            m_Actor.isAudioOver = !m_KeJianData.animDatas.animClipInfoDatas.Any(clip => clip.audioDatas.Count > 0 && data.GetAnimString().Contains(clip.animClipName));
            m_Actor.PlayAnimation(data.isAnimLoop, data.GetAnimString());
            // View switching goes through the knowledge control, which receives the action's
            // camera views and image.
            StartCoroutine(m_KnowledgeControl.Load_ModelView(data.camData, data.getImage()));
        }

        /// <summary>
        /// 重置知识点的动画
        /// </summary>
        public void ResetPlayAction()
        {            
            // Needs a selected action: at m_CurrentActionIndex -1 the list lookup throws.
            ActionData_KeJian data = m_ActionDatas_KeJian[m_CurrentActionIndex];
            m_Actor.PlayAnimation(data.isAnimLoop, data.GetAnimString());
        }
        /// <summary>
        /// 回待机页面，取消当前动作编号
        /// </summary>
        /// <param name="resetCam">首页知识点概括页相机默认位置</param>
        public void BackToIdle(bool resetCam = true)
        {
            // Clearing the index to -1 makes next and previous navigation inactive; the actor
            // returns to idle and speed goes back to 1x.
            m_CurrentActionIndex = -1;
            m_Actor.BackToIdle(false);
            ResetSpeed();
        }
        public void Reset()
        {
            // Resets the first active ModelBtnActPlayer_KeJian in the scene, hiding its buttons
            // and stopping pending openings.
            UnityEngine.Object.FindObjectOfType<ModelBtnActPlayer_KeJian>().Reset();
        }

        public void Back_Home()
        {
            m_HomePageControl.Back_Home();
            m_Actor.isMainMenu = true;
            // Returns the model to the home view with look-at on, then BackToIdle clears the
            // current action.
            StartCoroutine(SetModelTransformPosAndScale(true, m_ModelHomeData.angle.GetVector(), m_ModelHomeData.pos.GetVector()));
            BackToIdle();  
        }
        public string NextActionName
        {
            get
            {
                // The last index is checked before -1, so the end message wins on the final
                // action; -1 gives an empty name.
                if (m_CurrentActionIndex == m_ActionDatas_KeJian.Count - 1)
                {
                    return "这是最后一节了";
                }
                else if (m_CurrentActionIndex == -1)
                {
                    return string.Empty;
                }
                return m_ActionDatas_KeJian[m_CurrentActionIndex + 1].actionName;
              }
        }
        public string PreviousActionName
        {
            get
            {
                // The first index is checked before -1, so index 0 gets the start message; -1
                // gives an empty name.
                if (m_CurrentActionIndex == 0)
                {
                    return "这是第一节了";
                }
                else if (m_CurrentActionIndex == -1)
                {
                    return string.Empty;
                }
                return m_ActionDatas_KeJian[m_CurrentActionIndex - 1].actionName;
              }           
        }
        public void PlayNextAction()
        {
            // No-op at the last action or with nothing selected; the actor's state is cleared
            // before the next action plays.
            if (m_CurrentActionIndex == m_ActionDatas_KeJian.Count-1 || m_CurrentActionIndex == -1)
            {
                return;
            }
            m_Actor.ClearState();
            PlayAction(m_CurrentActionIndex + 1);
        }
        public bool IsBackshowOrHideBtn(int index)
        {            
            // True when the current index moved by the offset is still a valid action index: with
            // 5 actions and current 4, offset 1 gives 5, false; offset -1 gives 3, true.
            if (m_CurrentActionIndex + index >= 0 && m_CurrentActionIndex + index <= m_ActionDatas_KeJian.Count-1)
            {
                return true;
            }
            return false;
        }
        public void PlayPreviousAction()
        {
            // Covers both the first action and no selection (-1).
            if (m_CurrentActionIndex <= 0)
            {
                return;
            }
            m_Actor.ClearState();
            PlayAction(m_CurrentActionIndex - 1);
        }

        /// <summary>
        /// 全局静音开关
        /// </summary>
        public bool ToggleAllMute()
        {
            // Mutes only when the listener volume is exactly 1, returning true; otherwise restores
            // full volume unless the global mute mode is on, and returns false either way.
            if (AudioListener.volume == 1.0f)
            {
                AudioListener.volume = 0;
                return true;
            }
            else if(!GameGlobal.m_gamecontrol.isMuteMode)
            {
                AudioListener.volume = 1.0f;
            }
            return false;
        }
        /// <summary>
        /// BGM/Sound 开关
        /// </summary>
        public bool ToggleBGMMute()
        {
            return Actor.ToggleBGM();
        }
        public bool ToggleAudioMute()
        {
            return Actor.ToggleAudio();
        }
        public bool ToggleSound()
        {
            return Actor.ToggleSound();
        }
        /// <summary>
        /// 暂停播放
        /// </summary>
        public bool ToggleStop()
        {
            if (Time.timeScale == 0)
            {
                // Resuming restores the selected table speed, not always 1x: paused after choosing
                // 2x, it resumes at 2x.
                Time.timeScale = m_Speeds[m_SpeedIndex];
                return false;
            }
            else
            {
                Time.timeScale = 0;
                return true;
            }
        }
        /// <summary>
        /// 播放速度
        /// </summary>
        public float ChangePlaySpeed(int offSet)
        {
            // Steps through the speed table; a step past either end is ignored and the current
            // speed returned. From index 3 (1x), offset 2 gives index 5 (4x); offset 4 gives 7,
            // out of range, so 1x stays. While paused only the index changes, applied on resume.
            int index = m_SpeedIndex + offSet;
            if (index >= 0 && index < m_Speeds.Length)
            {
                m_SpeedIndex = index;
                if (Time.timeScale != 0)
                {
                    Time.timeScale = m_Speeds[m_SpeedIndex];
                }               
            }
            return m_Speeds[m_SpeedIndex];
        }
        public float ResetSpeed()
        {
            // Back to index 3 (1x) even when paused, which also unpauses.
            m_SpeedIndex = m_Speeds.Length / 2;
            Time.timeScale = m_Speeds[m_SpeedIndex];
            return m_Speeds[m_SpeedIndex];
        }

        #region 模型交互按钮
        /// <summary>
        /// Model-button actions: each forwards one act type from ModelBtnActPlayer_KeJian.OnPlay to
        /// the actor, or to PlayAction for animations.
        /// </summary>
        public void PlayEff_ModelBtn(int effIndex)
        {
            m_Actor.OnPlayEff(effIndex);
        }
        public void PlayAnim_ModelBtn(ActionData_KeJian data)
        {
            PlayAction(data);
        }
        public void PlayAudio_ModelBtn(int index)
        {
            m_Actor.OnPlayAudio(index);
        }
        public void PlaySound_ModelBtn(int index)
        {
            m_Actor.OnPlaySnd(index);
        }
        #endregion

        public bool IsOnUI
        {
            get
            {
                // True while the pointer is over a UI element of the EventSystem captured in
                // Awake; model buttons ignore clicks then.
                if (m_EventSystem.IsPointerOverGameObject())
                {
                    return true;
                }
                return false;
            }
        }
    }
}
