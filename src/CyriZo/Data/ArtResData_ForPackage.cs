/*
 * Describes a character package: its background music and a list of animation clips, each clip
 * carrying lists of audio, sound, image and effect records and dialogue tags. Data_Nml is the
 * ScriptableObject root. Its string indexer finds a clip by animClipName, and each Get…Data helper
 * calls that indexer and then indexes into one of the clip's lists, so both the name and the
 * position must exist. WordTag keeps Chinese and English text side by side and returns one of them
 * by LanguageType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyriZo.Data
{
    public class Data_Nml : ScriptableObject
    {
        public ResInfoData resInfoData;
        [HideInInspector]
        public int animClipNum;
        public int idleAnimIndex;
        public bool isIdleAnimLoop;
        public List<BaseAnimClipInfoData> animClipInfoDatas;

        //-------------------------------------

        public Data_Nml()
        {
            // Starts with an empty list, so a name lookup on a new asset returns null rather than
            // touching a null list.
            resInfoData = new ResInfoData();
            animClipInfoDatas = new List<BaseAnimClipInfoData>();
        }

        public Data_Nml(ResInfoData resInfoData , List<BaseAnimClipInfoData> animClipDatas)
        {
            // The list is stored as given, not copied, so the caller and this object share the
            // same instance.
            this.resInfoData = resInfoData;
            this.animClipNum = animClipDatas.Count;
            this.animClipInfoDatas = animClipDatas;
        }

        /// <summary>
        /// 根据动作片段名称查找动作片段数据
        /// </summary>
        /// <param name="value">作为索引的动作片段名称</param>
        /// <returns>对应的动作片段数据</returns>
        public BaseAnimClipInfoData this[string value]
        {
            get
            {   
               // List.Find returns the first clip whose name matches, or null when none does; with
               // duplicate names only the first is ever returned.
               return animClipInfoDatas.Find(item => item.animClipName == value);
            }
        }

        public BaseAnimClipInfoData GetIdleAnimData()
        {
            // idleAnimIndex is a position in animClipInfoDatas, not a name, and must lie between 0
            // and Count-1.
            return animClipInfoDatas[idleAnimIndex];
        }

        public AudioClipData GetAudioClipData(string animName , int index)
        {
            Debug.Log("Data_Nml.GetAudioClipData: animName______" + animName +"     index_____" + index);
            // The indexer gives null for an unknown name, so animName must match a clip and index
            // must lie within that clip's audioDatas.
            return this[animName].audioDatas[index];
        }

        public AudioClipData GetSoundClipData(string animName, int index)
        {
            // Same lookup as GetAudioClipData, but it reads soundDatas, a separate list of the
            // same record type.
            return this[animName].soundDatas[index];
        }


        public UIImageData GetUIImageData(string animName, int index)
        {
            return this[animName].uiImageDatas[index];
        }

   
        public EffectData GetEffectData(string animName, int index)
        {
            return this[animName].effectDatas[index];
        }
    }

    //bgm路径
    [Serializable]
    public class ResInfoData
    {
        public string platform;
        public string bgmName;
        /// <summary>
        /// Private but serialized. The name constructor leaves the clip null and the clip
        /// constructor leaves bgmName null.
        /// </summary>
        [SerializeField]
        private AudioClip bgm;

        public ResInfoData()
        { }

        public ResInfoData(string platform,string bgmName)
        {
            this.platform = platform;
            this.bgmName = bgmName;
        }

        public ResInfoData(string platform,AudioClip bgm)
        {
            this.platform = platform;
            this.bgm = bgm;
        }

        public AudioClip GetBGM()
        {
            return bgm;
        }

        public void SetBGM(AudioClip bgm)
        {
            this.bgm = bgm;
        }
     }

    //动作片段
    [Serializable]
    public class BaseAnimClipInfoData
    {
        public string animClipName;
        public List<AudioClipData> audioDatas;
        public List<AudioClipData> soundDatas;
        public List<UIImageData> uiImageDatas;
        public List<EffectData> effectDatas;
        public List<WordTag> wordTags;

        /// <summary>
        /// This constructor leaves every list null; only the name constructor creates them empty.
        /// </summary>
        public BaseAnimClipInfoData()
        { }

        public BaseAnimClipInfoData(string clipName )
        {
            this.animClipName = clipName;
            this.audioDatas = new List<AudioClipData>();
            this.soundDatas = new List<AudioClipData>();
            this.uiImageDatas = new List<UIImageData>();
            this.effectDatas = new List<EffectData>();
            this.wordTags = new List<WordTag>();
        }

    }

    //台词
    [Serializable]
    public class WordTag
    {
        //text 路径
        public string textTarget;
        //line 路径
        public string lineTarget;
        public string textString;
        /// <summary>
        /// 在面板上显示的英文文本
        /// </summary>
        public string englishText;
        private Transform textTrans;
        private Transform lineTrans;


        //-----------------------------------------

        public WordTag()
        { 
            
        }


        //--------------------------------------------------------------
        
        public void SetTrans(Transform lineTrans,Transform TextTrans)
        {
            // These transforms are private and not serialized, so they must be set again through
            // SetTrans after loading; note the argument order is line first, then text.
            this.lineTrans = lineTrans;
            this.textTrans = TextTrans;
        }

        public Transform GetTextTrans()
        {
            return this.textTrans;
        }

        public Transform GetLineTrans()
        {
            return this.lineTrans;
        }

        /// <summary>
        /// 根据不同语言环境，返回相应局部管理的台词标签内的台词
        /// </summary>
        /// <param name="lt">语言环境</param>
        /// <returns>对应语言的台词</returns>
        public string GetText(LanguageType lt)
        {
            switch (lt)
            { 
                case LanguageType.Chinese:
                        return this.textString;
                case LanguageType.English:
                        return this.englishText;
                // Any other language value falls back to the Chinese text.
                default :
                        return this.textString;
            
            }
        }

        /// <summary>
        /// 根据不同语言环境，设置相应局部管理的台词标签内的台词
        /// </summary>
        /// <param name="text">台词</param>
        /// <param name="lt">语言环境</param>
        public void SetText(string text , LanguageType lt)
        {
            // A language with no case here leaves both texts unchanged.
            switch (lt)
            { 
                case LanguageType.Chinese:
                                          this.textString = text;
                                        break;
                case LanguageType.English:
                                          this.englishText = text;
                                        break;
            }
        }
        
        /// <summary>
        /// 语言环境
        /// </summary>
        public enum LanguageType
        {
            Chinese,
            English
        }
        
    }
}
