/*
 * Data model for a courseware session, stored as text. KeJianData gathers the animation data, the
 * actions, the buttons placed on the model and the camera view settings. An action names a
 * ';'-separated animation list, a button image, an anchor path and camera viewpoints. A viewpoint
 * holds an Euler angle, a model position, a camera distance and a move time, and round-trips
 * through ToString and Convert. The camera settings give an idle viewpoint and clamp ranges that
 * CamRot reads, and each model button keeps its actions as type-name and JSON pairs that LitJson
 * decodes into the typed button data classes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;
using CyriZo.Data;
using NewKeJian.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace NewKeJian.Data
{
    /// <summary>
    /// 课件总数据
    /// </summary>
    public class KeJianData//轮换类课件数据
    {
        /// <summary>
        /// 模型动画相关数据
        /// </summary>
        public Data_Nml animDatas = null;
        public List<ActionData_KeJian> actionDatas = null;
        public List<ModelBtnData_KeJian> modelBtnDatas = null;
        /// <summary>
        /// Passed to CamRot.Init, which takes the idle viewpoint and limits and copies the
        /// viewpoint list.
        /// </summary>
        public CameraViewData_KeJian camViewData = null;
    }

    /// <summary>
    /// 最小动画帧数据
    /// </summary>
    public class ActionData_KeJian//最小动画帧数据
    {
        public string actionName = null;
        public bool isAnimLoop = false;
        public string animListString = null;
        public string btnImgName = null;
        public string btnPointName = null;
        /// <summary>
        /// Replaced by each constructor: the default one fills its single slot, and the
        /// three-argument one takes the caller's array as given.
        /// </summary>
        public ViewPoint_KeJian[] camData = new ViewPoint_KeJian[1];
        /// <summary>
        /// 准备好的动画数据
        /// </summary>
        string[] animStrings = null;
        Sprite btnImage = null;
        Transform btnPointTrans = null;
        public ActionData_KeJian()
        {
            camData = new ViewPoint_KeJian[1];
            camData[0] = new ViewPoint_KeJian();
        }

        public ActionData_KeJian(string actionName, string animListString, ViewPoint_KeJian[] camData)
        {
            this.actionName = actionName;
            this.animListString = animListString;
            this.camData = camData;
        }
        public Sprite getImage()
        {
            return btnImage;
        }
        public void SetBtnImage(Sprite image)
        {
            btnImage = image;
        }
        public void SetBtnImage(Texture2D tex)
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            btnImage = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        }

        public Transform GetPointTrans()
        {
            return btnPointTrans;
        }
        public void SetPointTrans(Transform trans)
        {
            btnPointTrans = trans;
        }

        public void SetPointTrans(Transform parent, string btnPointName)
        {
            // btnPointName is treated as a path below parent; if nothing matches, btnPointTrans is
            // left null.
            btnPointTrans = parent.FindChild(btnPointName);
        }

        /// <summary>
        /// Builds the path from the nearest ancestor named Model down to linkTrans, so Arm under
        /// Body under Model yields "Model/Body/Arm". A chain without Model ends at the root with a
        /// leading '/', fails the StartsWith test and returns "Error" with btnPointTrans unchanged.
        /// A null argument clears btnPointTrans and returns an empty string. Because the path
        /// starts at Model, SetPointTrans needs Model's parent to resolve it.
        /// </summary>
        public string GetPointTransName(Transform linkTrans)
        {
            if (linkTrans != null)
            {
                Transform tmpTrans = linkTrans;
                string tmpName = string.Empty;
                while (tmpTrans)
                {
                    tmpName = tmpTrans.name + tmpName;
                    if (tmpTrans.name == "Model")
                    {
                        break;
                    }
                    else
                    {
                        tmpName = "/" + tmpName;
                        tmpTrans = tmpTrans.parent;
                    }
                }
                if (tmpName.StartsWith("Model"))
                {
                    btnPointTrans = linkTrans;
                    return tmpName;
                }
                else
                {
                    Debug.LogError("请拖入Model或其子物体！！！");
                    return "Error";
                }
            }
            else
            {
                btnPointTrans = linkTrans;
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null when nothing is cached and animListString is null or empty; "a;b" splits
        /// into two names.
        /// </summary>
        public string[] GetAnimString()
        {
            if (animStrings == null && !string.IsNullOrEmpty(animListString))
            {
                animStrings = animListString.Split(';');
            }
            return animStrings;
        }
        public void SetAnimString(params string[] animStrings)
        {
            // Sets both forms together so that GetAnimString returns this array without splitting
            // again.
            animListString = string.Join(";", animStrings);
            this.animStrings = animStrings;
        }
    }

    public class CameraViewData_KeJian
    {
        public AnglePosLimit_KeJian anglePosLimit;
        public List<ViewPoint_KeJian> viewPoints;
        public CameraViewData_KeJian()
        {
            anglePosLimit = new AnglePosLimit_KeJian();
            viewPoints = new List<ViewPoint_KeJian>();
        }
    }

    /// <summary>
    /// CamRot uses angle as the pivot's Euler angles, pos as the model's local position,
    /// camModelDis as the camera's local z and moveTime as the tween length in seconds.
    /// </summary>
    public class ViewPoint_KeJian
    {
        public CVector3 angle;
        public CVector3 pos;
        public double camModelDis;//与镜头的距离
        public double moveTime;
        /// <summary>
        /// 视角点数据结构
        /// </summary>
        public ViewPoint_KeJian()
        {
            angle = new CVector3();
            pos = new CVector3();
        }
        public ViewPoint_KeJian(Vector3 angle, Vector3 pos, float camModelDis, float moveTime = 0)
        {
            this.angle = new CVector3(angle);
            this.pos = new CVector3(pos);
            this.camModelDis = camModelDis;
            this.moveTime = moveTime;
        }
        public ViewPoint_KeJian(CVector3 angle, CVector3 pos, float camModelDis, float moveTime = 0)
        {
            this.angle = angle;
            this.pos = pos;
            this.camModelDis = camModelDis;
            this.moveTime = moveTime;
        }

        /// <summary>
        /// Treats a viewpoint with zero angle, zero position and zero distance as empty, whatever
        /// its moveTime.
        /// </summary>
        public static bool IsNull(ViewPoint_KeJian data)
        {
            if (data == null)
                return true;
            else
            {
                if (data.angle.GetVector() == Vector3.zero &&
                    data.pos.GetVector() == Vector3.zero &&
                    data.camModelDis == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public override string ToString()
        {
            string angleStr = angle.ToString();
            string posStr = pos.ToString();
            // Four decimals, e.g. 2.5 becomes 2.5000.
            string disStr = camModelDis.ToString("f4", CultureInfo.InvariantCulture);
            string timeStr = moveTime.ToString(CultureInfo.InvariantCulture);
            // Field order is angle/distance/position/time, which Convert reads back in the same
            // order; numbers are written with a dot in any culture.
            return string.Format("{0}/{1}/{2}/{3}", angleStr, disStr, posStr, timeStr);
        }
        public string ToReadableString()
        {
            string angleStr = angle.ToString();
            string posStr = pos.ToString();
            // Uses the current culture, so this text is for display and not for Convert.
            string disStr = camModelDis.ToString("f4");
            string timeStr = moveTime.ToString();
            return string.Format("角度： {0}\r位置： {1}\r距离： {2}\r移动时间： {3}", angleStr, posStr, disStr, timeStr);
        }
        public static ViewPoint_KeJian Convert(string dataString)
        {
            if (string.IsNullOrEmpty(dataString))
                return null;
            // Needs four fields, and fewer make the indexing below throw; the distance is parsed
            // as a float before being stored in the double field.
            string[] strValues = dataString.Split('/');
            CVector3 angle = CVector3.Convert(strValues[0]);
            float camModelDis = float.Parse(strValues[1], CultureInfo.InvariantCulture);
            CVector3 pos = CVector3.Convert(strValues[2]);
            float moveTime = float.Parse(strValues[3], CultureInfo.InvariantCulture);

            return new ViewPoint_KeJian(angle, pos, camModelDis, moveTime);
        }
    }

    /// <summary>
    /// Limits applied by CamRot: idleViewData is the starting and Reset view, angleRange clamps
    /// pitch, and the three position ranges clamp panning.
    /// </summary>
    public class AnglePosLimit_KeJian
    {
        public ViewPoint_KeJian idleViewData;
        public FloatRange angleRange;
        public FloatRange posXRange;
        public FloatRange posYRange;
        public FloatRange posZRange;

        public AnglePosLimit_KeJian()
        {
            idleViewData = new ViewPoint_KeJian();
            angleRange = new FloatRange();
            posXRange = new FloatRange();
            posYRange = new FloatRange();
            posZRange = new FloatRange();
        }

        public class FloatRange
        {
            private bool IsLegal
            {
                get
                {
                    // Both bounds at zero mark an unset range, and a reversed range is also
                    // rejected; in either case GetClampValue passes values through.
                    if (minValue == 0f && maxValue == 0f)
                    {
                        return false;
                    }
                    if (minValue > maxValue)
                        return false;
                    return true;
                }
            }
            public double minValue;
            public double maxValue;

            public FloatRange()
            {

            }
            public FloatRange(float min, float max)
            {
                minValue = min;
                maxValue = max;
            }

            /// <summary>
            /// With min -30 and max 60, 75 becomes 60, while with both bounds at 0 the value comes
            /// back unchanged; the bounds are narrowed from double to float.
            /// </summary>
            public float GetClampValue(float value)
            {
                if (IsLegal)
                {
                    value = Mathf.Clamp(value, (float)minValue, (float)maxValue);
                }
                return value;
            }
        }
    }
    public class ModelBtnData_KeJian
    {
        public string openAnimName;
        public double openTime;
        public CVector3 btnLocalPos;
        public CVector3 btnLocalScale;
        public bool isMuti;
        /// <summary>
        /// Each entry pairs a full type name with that object's JSON; GetAllActDatas caches the
        /// decoded objects.
        /// </summary>
        public List<KeyValuePair<string, string>> actDatas;
        BaseModelBtnData[] m_ModelBtnDatas;
        public ModelBtnData_KeJian()
        {
            btnLocalPos = new CVector3();
            // The default button scale is 0.3 on each axis.
            btnLocalScale = new CVector3(Vector3.one * 0.3f);
            actDatas = new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Compares the key with full type names such as NewKeJian.Data.AudioModelBtnData, and an
        /// unknown key gives null; each call decodes a new object.
        /// </summary>
        public BaseModelBtnData GetActData(int index)
        {
            string tmpType = actDatas[index].Key;
            if (tmpType == typeof(AudioModelBtnData).ToString())
                return JsonMapper.ToObject<AudioModelBtnData>(actDatas[index].Value);
            else if (tmpType == typeof(SoundModelBtnData).ToString())
                return JsonMapper.ToObject<SoundModelBtnData>(actDatas[index].Value);
            else if (tmpType == typeof(AnimModelBtnData).ToString())
                return JsonMapper.ToObject<AnimModelBtnData>(actDatas[index].Value);
            else if (tmpType == typeof(EffectModelBtnData).ToString())
                return JsonMapper.ToObject<EffectModelBtnData>(actDatas[index].Value);
            else
                return null;
        }
        public BaseModelBtnData[] GetAllActDatas()
        {
            // Rebuilds only when the count changes, so editing an actDatas entry directly leaves
            // the cached object stale; SetActData updates both.
            if (m_ModelBtnDatas == null || m_ModelBtnDatas.Length != actDatas.Count)
            {
                m_ModelBtnDatas = new BaseModelBtnData[actDatas.Count];
                for (int i = 0; i < m_ModelBtnDatas.Length; i++)
                {
                    m_ModelBtnDatas[i] = GetActData(i);
                }
            }
            return m_ModelBtnDatas;
        }
        public void SetActData<T>(int index, T data) where T : BaseModelBtnData
        {
            // Uses the runtime type rather than T, so the stored key matches what GetActData
            // decodes.
            string dataType = data.GetType().ToString();
            // index must already exist in actDatas, since nothing is appended here.
            GetAllActDatas()[index] = data;
            actDatas[index] = new KeyValuePair<string, string>(dataType, JsonMapper.ToJson(data));
        }
    }

    public class AudioInf_KeJian : BaseAudioInfData
    {
        public bool isLoop;
        /// <summary>
        /// Played flag for this audio; ResetInf clears it after the base reset.
        /// </summary>
        bool m_isPlayed;
        public AudioInf_KeJian()
        {
            isLoop = false;
            m_isPlayed = false;
        }
        public AudioInf_KeJian(bool isLoop)
        {
            this.isLoop = isLoop;
            m_isPlayed = false;
        }
        public void SetPlayed(bool isPlayed)
        {
            m_isPlayed = isPlayed;
        }
        public bool GetPlayed()
        {
            return m_isPlayed;
        }

        public override void ResetInf()
        {
            base.ResetInf();
            m_isPlayed = false;
        }

    }

    public class ImageInf_KeJian : BaseImageInfData
    {
        /// <summary>
        /// 对应tip图片序列号 -1为不对应任何图片
        /// </summary>
        public int imgPosIndex = 0;
        /// <summary>
        /// Path below the model parent, resolved lazily into linkModelTrans.
        /// </summary>
        [HideInInspector]
        public string linkModelString;
        Transform linkModelTrans = null;
        public ImageInf_KeJian()
        {
        }
        public ImageInf_KeJian(int imgPosIndex, Transform linkTransform = null)
        {
            this.imgPosIndex = imgPosIndex;
            this.linkModelTrans = linkTransform;
            this.linkModelString = GetLinkTransName(linkTransform);
        }
        /// <summary>
        /// This constructor defaults imgPosIndex to -1, unlike the field's 0 that the parameterless
        /// constructor keeps.
        /// </summary>
        public ImageInf_KeJian(string linkTransName, int imgPosIndex = -1)
        {
            this.imgPosIndex = imgPosIndex;
            this.linkModelString = linkTransName;
        }
        public Transform GetLinkModelTrans(Transform modelparent)
        {
            // Resolves once and then caches, so later calls ignore modelparent while a transform
            // is cached.
            if (linkModelTrans == null && !string.IsNullOrEmpty(linkModelString))
            {
                linkModelTrans = modelparent.FindChild(linkModelString);
            }
            return linkModelTrans;
        }
        /// <summary>
        /// Same path building as ActionData_KeJian.GetPointTransName, except that it sets
        /// linkModelTrans and also logs the path.
        /// </summary>
        string GetLinkTransName(Transform linkTrans)
        {
            if (linkTrans != null)
            {
                Transform tmpTrans = linkTrans;
                string tmpName = string.Empty;
                while (tmpTrans)
                {
                    tmpName = tmpTrans.name + tmpName;
                    if (tmpTrans.name == "Model")
                    {
                        break;
                    }
                    else
                    {
                        tmpName = "/" + tmpName;
                        tmpTrans = tmpTrans.parent;
                    }
                }
                Debug.Log(tmpName);
                if (tmpName.StartsWith("Model"))
                {
                    linkModelTrans = linkTrans;
                    return tmpName;
                }
                else
                {
                    Debug.LogError("请拖入Model或其子物体！！！");
                    return "Error";
                }
            }
            else
            {
                linkModelTrans = linkTrans;
                return string.Empty;
            }
        }
        public void SetLinkTransName(Transform linkTrans)
        {
            string result = GetLinkTransName(linkTrans);
            // On "Error" the previous path is kept; a null transform stores an empty path.
            if (result != "Error")
            {
                linkModelString = GetLinkTransName(linkTrans);
            }
        }
    }

    /// <summary>
    /// 动画帧播放声音按钮
    /// </summary>
    public class SoundModelBtnData : BaseModelBtnData
    {
        /// <summary>
        /// Index stored with the button and written to JSON by SetActData.
        /// </summary>
        public int soundIndex;
        public SoundModelBtnData() { }
        public SoundModelBtnData(int soundIndex)
        {
            this.soundIndex = soundIndex;
        }
        public override void Init(GameObject actor)
        {
            base.Init(actor);
        }
    }
    /// <summary>
    /// 动画帧播放特效按钮
    /// </summary>
    public class EffectModelBtnData : BaseModelBtnData
    {
        public int effIndex;

        public EffectModelBtnData() { }

        public EffectModelBtnData(int index) { effIndex = index; }
        public override void Init(GameObject actor)
        {
            base.Init(actor);
        }
    }
    /// <summary>
    /// 动画帧播放语音按钮
    /// </summary>
    public class AudioModelBtnData : BaseModelBtnData
    {
        public int audioIndex;
        public AudioModelBtnData() { }
        public AudioModelBtnData(int audioIndex)
        {
            this.audioIndex = audioIndex;
        }
        public override void Init(GameObject actor)
        {
            base.Init(actor);
        }
    }
    /// <summary>
    /// 动画帧播放动画按钮
    /// </summary>
    public class AnimModelBtnData : BaseModelBtnData
    {
        public ActionData_KeJian data;
        public AnimModelBtnData()
        {
            // Gives the nested action one viewpoint, so camData always holds an entry.
            data = new ActionData_KeJian();
            data.camData = new ViewPoint_KeJian[1];
            data.camData[0] = new ViewPoint_KeJian();
        }
        public AnimModelBtnData(ActionData_KeJian data)
        {
            this.data = data;
        }
        public override void Init(GameObject actor)
        {
            base.Init(actor);
        }
    }

    /// <summary>
    /// Base of the button action payloads; GetActData picks the subclass by its type name, and
    /// JsonMapper.ToObject builds each one through its parameterless constructor.
    /// </summary>
    public class BaseModelBtnData
    {
        public virtual void Init(GameObject actor)
        { }
        public BaseModelBtnData() { }
        public static BaseModelBtnData Convert(string value)
        {
            // Returns null for every input; decoding goes through ModelBtnData_KeJian.GetActData
            // instead.
            return null;
        }
        public override string ToString()
        {
            return base.ToString();
        }
    }
}
