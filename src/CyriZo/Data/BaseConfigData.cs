/*
 * Base type for config data that LitJson's JsonMapper converts to and from JSON. The audio, image
 * and movie subclasses add no members here. ResetInf is an empty hook for subclasses to override.
 */
using LitJson;
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace CyriZo.Data
{
    /// <summary>
    /// 提供从JSON格式字符串读取配置数据的能力
    /// </summary>
    public class BaseConfigData
    {
        /// <summary>
        /// 数据对象转化为JSON字符串
        /// </summary>
        public static string ToJson<T>(T item) where T : BaseConfigData
        {
            return JsonMapper.ToJson(item);
        }
        /// <summary>
        /// JSON字符串转化为数据对象
        /// </summary>
        public static T ToData<T>(string jsonString) where T : BaseConfigData
        {
            // The cast uses as, so a mapped object that is not a T comes back null instead of
            // throwing.
            return JsonMapper.ToObject(jsonString, typeof(T)) as T;
        }


        public BaseConfigData()
        { }

        public virtual void ResetInf()
        { }
    }

    public class BaseAudioInfData : BaseConfigData
    {
        public BaseAudioInfData()
        { }
    }

    public class BaseImageInfData : BaseConfigData
    {
        public BaseImageInfData()
        { }
    }

    public class BaseMovieInfData : BaseConfigData
    {
        public BaseMovieInfData()
        { }
    }

}
