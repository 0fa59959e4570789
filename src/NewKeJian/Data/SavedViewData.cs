/*
 * Keeps, for each interaction slot indexed by jiaoHu id, a list of official views, a list of user
 * views and a default-view choice. Server data fills these through InitOfficialViewDatas,
 * InitCustomViewDatas and InitDefultViewDatas. A new user view then gets an id from
 * WillSaveViewIndex before AddSavedViewData stores it, and SetDefuleViewData returns the whole
 * default table as one string. Each view carries a camera view, a recorded action trace and a
 * picture, and each of these has a string form for upload and a parser for download. Index 0 of
 * every official list is kept for the point's own view, which SetInsideView fills once.
 */
using NewKeJian;
using Common;
using NewKeJian.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace NewKeJian.Data
{
    public class SavedViewData
    {
        /// <summary>
        /// One entry per slot. A null entry means no default was set, and GetDefViewData then falls
        /// back to official view 0.
        /// </summary>
        public DefultViewData[] m_DefViewData;
        public List<CustomViewData>[] m_OfficialViewDatas;
        public List<CustomViewData>[] m_CustomViewDatas;
        int m_JiaoHulength;
        /// <summary>
        /// Highest user view id seen per slot. It starts at -1, so the first id handed out is 0.
        /// </summary>
        int[] m_MaxCustomViewIndex;

        public SavedViewData(int jiaoHuLength)
        {
            m_JiaoHulength = jiaoHuLength;
            m_CustomViewDatas = new List<CustomViewData>[jiaoHuLength];
            m_MaxCustomViewIndex = new int[m_CustomViewDatas.Length];
            for (int i = 0; i < m_MaxCustomViewIndex.Length; i++)
            {
                m_MaxCustomViewIndex[i] = -1;
            }
            m_OfficialViewDatas = new List<CustomViewData>[jiaoHuLength];
            for (int i = 0; i < jiaoHuLength; i++)
            {
                m_CustomViewDatas[i] = new List<CustomViewData>();
                m_OfficialViewDatas[i] = new List<CustomViewData>();
            }

            m_DefViewData = new DefultViewData[jiaoHuLength];
        }
        /// <summary>
        /// Records the given view as its slot's default and returns the whole table as text.
        /// Entries are separated by ';' and empty slots leave an empty field. For example, with
        /// three slots where only slot 0 holds Official 0, the result is "Official 0;;".
        /// </summary>
        public string SetDefuleViewData(CustomViewData data)
        {

            ViewDataType type = ViewDataType.Custom;
            if (data.m_IsOffical)
            {
                type = ViewDataType.Official;
            }
            // The view's m_JiaoHuID picks the slot, so it must lie inside the table.
            m_DefViewData[data.m_JiaoHuID] = new DefultViewData(type, data.m_ViewID);

            string str = string.Empty;
            for (int i = 0; i < m_DefViewData.Length; i++)
            {
                if (m_DefViewData[i] != null)
                {
                    str += m_DefViewData[i].ToString();
                }
                // The separator goes after every slot but the last, so the field count always
                // equals the slot count.
                if (i != m_DefViewData.Length - 1)
                {
                    str += ";";
                }
            }

            return str;
        }
        /// <summary>
        /// Removal is by reference, so only the same object that was stored will match.
        /// </summary>
        public void DeleteData(int jiaoHuIndex, CustomViewData data)
        {
            if (m_CustomViewDatas[jiaoHuIndex].Contains(data))
            {
                m_CustomViewDatas[jiaoHuIndex].Remove(data);
            }
            else
            {
                Debug.LogError("Not Correct SavedView Index: " + data.m_JiaoHuID + "_" + data.m_ViewID);
            }
        }
        /// <summary>
        /// -1 means there is no numbers other
        /// </summary>
        public int WillSaveViewIndex(int jiaohuID)
        {
            // A full slot refuses another view. Otherwise the next id is one above the highest
            // seen; with loaded ids 0 and 2 it returns 3. The counter advances here, so the id is
            // not handed out twice even if the view is never added.
            if (m_CustomViewDatas[jiaohuID].Count >= GenelDefine.m_SavedViewLength)
            {
                return -1;
            }
            int index = m_MaxCustomViewIndex[jiaohuID];
            index++;
            m_MaxCustomViewIndex[jiaohuID]++;
            return index;

        }
        /// <summary>
        /// Builds a user view from the uploaded strings, parsing them with the same converters used
        /// for downloaded views, and appends it to its slot.
        /// </summary>
        public CustomViewData AddSavedViewData(int id, int jiaoHuIndex, int viewIndex, string name, string playedDataString, string viewDataString, Texture2D picture)
        {
            ViewPoint_KeJian viewData = ViewPoint_KeJian.Convert(viewDataString);
            CustomViewData.RecordData record = CustomViewData.RecordData.Convert(playedDataString);
            return AddData(new CustomViewData(id, jiaoHuIndex, viewIndex, name, false, viewData, record, picture), jiaoHuIndex);

        }
        CustomViewData AddData(CustomViewData data, int jiaoHuIndex)
        {
            m_CustomViewDatas[jiaoHuIndex].Add(data);
            return data;
        }
        public void ReNameViewData(CustomViewData data, string name)
        {
            Debug.Log("SuccessReName");
            data.m_ViewName = name;
        }

        /// <summary>
        /// One entry per slot, in the form SetDefuleViewData builds once it is split on ';'. Empty
        /// entries become Official 0.
        /// </summary>
        public void InitDefultViewDatas(string[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                m_DefViewData[i] = DefultViewData.Convert(values[i]);
            }
        }
        /// <summary>
        /// Loaded views are appended to the existing lists. The highest view id per slot is then
        /// recomputed so that WillSaveViewIndex continues after it.
        /// </summary>
        public void InitCustomViewDatas(ReceivedViewData.ViewModel[] datas)
        {

            InitViewDatas(datas, ref m_CustomViewDatas);

            for (int i = 0; i < m_MaxCustomViewIndex.Length; i++)
            {
                for (int j = 0; j < m_CustomViewDatas[i].Count; j++)
                {
                    if (m_MaxCustomViewIndex[i] < m_CustomViewDatas[i][j].m_ViewID)
                    {
                        m_MaxCustomViewIndex[i] = m_CustomViewDatas[i][j].m_ViewID;
                    }
                }
            }

        }
        public void InitOfficialViewDatas(ReceivedViewData.ViewModel[] datas)
        {
            InitViewDatas(datas, ref m_OfficialViewDatas);
            //生成一个用于储存牙位自有视角的空元素
            for (int i = 0; i < m_OfficialViewDatas.Length; i++)
            {
                // The placeholder is inserted after sorting. Because it sits at index 0 on every
                // list, SetInsideView can test and fill that index.
                m_OfficialViewDatas[i].Insert(0, null);
            }
        }
        /// <summary>
        /// Sorts every received view into its slot's list by m_JiaoHuID. Entries whose slot is
        /// beyond the array are logged and skipped. Each list is then sorted by view id.
        /// </summary>
        void InitViewDatas(ReceivedViewData.ViewModel[] receiveddatas, ref List<CustomViewData>[] viewDatas)
        {
            for (int i = 0; i < receiveddatas.Length; i++)
            {
                CustomViewData data = CustomViewData.Convert(receiveddatas[i]);
                if (data.m_JiaoHuID > viewDatas.Length - 1)
                {
                    Debug.LogError("NotCorrect ViewData Received: " + data.m_JiaoHuID);
                    continue;
                }
                viewDatas[data.m_JiaoHuID].Add(data);
            }
            for (int i = 0; i < viewDatas.Length; i++)
            {
                //按Index大小排序序列
                viewDatas[i].Sort(ViewDataComparison);
            }
        }
        /// <summary>
        /// Orders nulls first and then by ascending view id. Views from different slots, or two
        /// views with the same id, are logged and treated as equal.
        /// </summary>
        static int ViewDataComparison(CustomViewData data1, CustomViewData data2)
        {
            if (data1 == null && data2 == null)
            {
                return 0;
            }
            if (data1 != null && data2 == null)
            {
                return 1;
            }
            if (data1 == null && data2 != null)
            {
                return -1;
            }
            if (data1 == data2)
            {
                return 0;
            }
            if (data1.m_JiaoHuID != data2.m_JiaoHuID)
            {
                Debug.LogError("Not Correct ViewData In Compare: " + data1.m_JiaoHuID + "____" + data2.m_JiaoHuID);
                return 0;
            }
            if (data1.m_ViewID < data2.m_ViewID)
            {
                return -1;
            }
            else if (data1.m_ViewID > data2.m_ViewID)
            {
                return 1;
            }
            else
            {
                Debug.LogError("Same ViewID in ViewData Compared: " + data1.m_ViewID + "____" + data2.m_ViewID);
                return 0;
            }
        }
        public CustomViewData GetDefViewData(int zhishidianID)
        {
            // A point with no default set or loaded falls back to its official view 0.
            DefultViewData data = m_DefViewData[zhishidianID] ?? DefultViewData.Defult;
            // The result is null when no view in the chosen list has the stored id.
            if (data.m_DataType == ViewDataType.Official)
            {
                return findViewData(m_OfficialViewDatas[zhishidianID], data.m_ViewID);
            }
            else
            {
                return findViewData(m_CustomViewDatas[zhishidianID], data.m_ViewID);
            }
        }
        CustomViewData findViewData(List<CustomViewData> datas, int viewID)
        {
            // The official list starts with a null placeholder until slot 0 is filled, which is
            // skipped.
            return datas.Find((CustomViewData data) =>
            {
                return data != null && data.m_ViewID == viewID;
            });
        }
        public void SetInsideView(int jiaohuID, ViewPoint_KeJian viewPointData)
        {
            // The point's own view is built only once per slot. This needs InitOfficialViewDatas
            // to have run first, so that index 0 exists.
            if (m_OfficialViewDatas[jiaohuID][0] != null)
            {
                return;
            }


            // The slot id also serves as the internal id, and the view id is 0, which matches the
            // fallback default Official 0. The action trace is a copy of the current recording, so
            // RecordHelper must be recording. The picture is rendered from the given view.
            CustomViewData data = new CustomViewData
                (
                    jiaohuID, jiaohuID, 0, "官方视角", true, viewPointData,
                    RecordHelper.GetRecord(),
                    TakePicHelper.TakePic(viewPointData)
                );

            m_OfficialViewDatas[jiaohuID][0] = data;

        }
        /// <summary>
        /// 主观数据需要保存的属性：
        /// 内部ID，外部ID，初始视角，状态记录数据
        /// </summary>
        public class CustomViewData
        {
            public int m_ID;
            public int m_JiaoHuID;
            public int m_ViewID;
            public bool m_IsOffical;
            public string m_ViewName;
            public ViewPoint_KeJian m_ViewData;
            /// <summary>
            /// Action trace replayed with this view. Its string form is built by
            /// RecordData.ToString.
            /// </summary>
            public RecordData m_ReordData;
            public string m_PictureURL;
            /// <summary>
            /// Only views created locally hold a texture. Downloaded views hold m_PictureURL
            /// instead, and their picture properties return null.
            /// </summary>
            public Texture2D m_Picture;
            public CustomViewData()
            {

            }
            public CustomViewData(int id, int jiaoHuID, int viewID, string viewName, bool isOfficial, ViewPoint_KeJian viewData, RecordData recordData, Texture2D picture)
            {
                m_ID = id;
                m_JiaoHuID = jiaoHuID;
                m_ViewID = viewID;
                m_ViewName = viewName;
                m_IsOffical = isOfficial;
                m_ViewData = viewData;
                m_ReordData = recordData;
                m_Picture = picture;
            }
            public CustomViewData(int id, int jiaoHuID, int viewID, string viewName, bool isOfficial, ViewPoint_KeJian viewData, RecordData recordData, string picURL)
            {
                m_ID = id;
                m_JiaoHuID = jiaoHuID;
                m_ViewID = viewID;
                m_ViewName = viewName;
                m_IsOffical = isOfficial;
                m_ViewData = viewData;
                m_ReordData = recordData;
                m_PictureURL = picURL;
            }
            /// <summary>
            /// Shared instance, so changing its fields changes it for every user.
            /// </summary>
            public static CustomViewData Empty = new CustomViewData();

            /// <summary>
            /// Each read encodes the texture to PNG again.
            /// </summary>
            public byte[] m_PictureBytes
            {
                get
                {
                    if (m_Picture == null)
                    {
                        return null;
                    }
                    return m_Picture.EncodeToPNG();
                }
            }

            public string m_PictureCode
            {
                get
                {
                    if (m_Picture == null)
                    {
                        return null;
                    }
                    // Every PNG byte is written as a decimal number, and the numbers are joined
                    // with '/'. For example, bytes 1, 2 and 255 give "1/2/255". DeCodeTexString
                    // reverses this.
                    string[] strs = System.Array.ConvertAll<byte, string>(m_Picture.EncodeToPNG(), (byte value) => { return value.ToString(); });
                    string result = string.Join("/", strs);
                    return result;
                }
            }
            /// <summary>
            /// 这个函数拿到texture后要记得Destory
            /// </summary>
            public static Texture2D DeCodeTexString(string texString)
            {
                string[] datastrs = texString.Split('/');
                byte[] datas = System.Array.ConvertAll<string, byte>(datastrs, (string value) => { return byte.Parse(value); });
                // The size passed here is only a starting size. LoadImage resizes the texture to
                // the decoded image.
                Texture2D tex = new Texture2D(GenelDefine.m_PicWidth, GenelDefine.m_PicHeight);
                tex.LoadImage(datas);
                return tex;
            }
            public override string ToString()
            {
                string str = string.Empty;
                string isOfficialStr = m_IsOffical.ToString();
                string viewDataStr = m_ViewData.ToString();
                string recordDataStr = m_ReordData.ToString();
                // The fields are joined with ';', while the record and picture parts contain '/'
                // separators of their own.
                str = m_JiaoHuID + ";" + m_ViewID + ";" + m_ViewName + ";" + isOfficialStr + ";" + viewDataStr + ";" + recordDataStr + ";" + m_PictureCode;
                return str;
            }
            public static CustomViewData Convert(ReceivedViewData.ViewModel value)
            {
                int id = value.Id;
                int pointID = value.PointId;
                int viewID = value.ViewId;
                string viewName = value.ViewName;
                bool offical = false;
                // Any value other than 1 counts as a user view.
                if (value.Offical == 1) offical = true;
                ViewPoint_KeJian viewData = ViewPoint_KeJian.Convert(value.ViewData);
                RecordData record = RecordData.Convert(value.AnimationData);
                string picurl = value.PicUrl;
                return new CustomViewData(id, pointID, viewID, viewName, offical, viewData, record, picurl);
            }
            /// <summary>
            /// recTime是单位为秒的时间戳，前者指定了本次状态函数的出入时间。
            /// actionIndex是动作函数的编码。
            /// </summary>
            public class RecordData
            {
                /// <summary>
                /// Seconds since StartRecord, as added up by RecordHelper.OnRecord.
                /// </summary>
                public float m_RecTime;
                public int m_ActionIndex;
                /// <summary>
                /// Each entry has the form "time,buttonId", with the time written to six decimals.
                /// </summary>
                public List<string> m_ModelBtnAct = new List<string>();
                public RecordData()
                {

                }
                /// <summary>
                /// The list is copied item by item, so the caller's list can change later without
                /// affecting this record.
                /// </summary>
                public RecordData(float recTime, int actionIndex, List<string> modelBtnAct)
                {
                    m_RecTime = recTime;
                    m_ActionIndex = actionIndex;
                    m_ModelBtnAct = new List<string>();
                    foreach (var str in modelBtnAct)
                    {
                        m_ModelBtnAct.Add(str);
                    }
                }
                /// <summary>
                /// Deep copy used by RecordHelper.GetRecord, so the saved view and the live
                /// recording share no list.
                /// </summary>
                public RecordData(RecordData data)
                {
                    m_RecTime = data.m_RecTime;
                    m_ActionIndex = data.m_ActionIndex;
                    m_ModelBtnAct = new List<string>();
                    foreach (var str in data.m_ModelBtnAct)
                    {
                        m_ModelBtnAct.Add(str);
                    }
                }

                public void RecordModelBtnTrig(int id)
                {
                    // The trigger is stamped with the time reached so far, so OnRecord must add
                    // the elapsed time before the trigger is recorded. For example, time 0.5 and
                    // id 7 give "0.500000,7".
                    m_ModelBtnAct.Add(string.Format("{0},{1}", m_RecTime.ToString("f6", CultureInfo.InvariantCulture), id));
                }
                public override string ToString()
                {
                    string recordTrace = string.Empty;
                    string modelRecords = string.Join(" ", m_ModelBtnAct.ToArray());
                    // Format "time/action/entries", with the entries separated by spaces. For
                    // example, 1.5 seconds, action 3 and one entry give "1.500000/3/0.500000,7".
                    // Convert parses it back.
                    recordTrace = m_RecTime.ToString("f6", CultureInfo.InvariantCulture) + "/" + m_ActionIndex + "/" + (modelRecords);
                    return recordTrace;
                }
                public static RecordData Convert(string stringValue)
                {
                    string[] strs = stringValue.Split('/');
                    // Times are written and read with a dot in any culture.
                    float time = float.Parse(strs[0], CultureInfo.InvariantCulture);
                    int index = int.Parse(strs[1]);
                    List<string> models = new List<string>();
                    // An empty third field means no button triggers, and it yields an empty list
                    // rather than a list holding one empty string.
                    if (!string.IsNullOrEmpty(strs[2]))
                    {
                        models = strs[2].Split(' ').ToList();
                    }
                    return new RecordData(time, index, models);

                }
            }

        }
        /// <summary>
        /// Points a slot's default at one view by list type and view id. Its text form is "Type
        /// id", for example "Custom 2".
        /// </summary>
        public class DefultViewData
        {
            public ViewDataType m_DataType;
            public int m_ViewID;
            public DefultViewData()
            {
                m_DataType = ViewDataType.Custom;
            }
            public DefultViewData(ViewDataType type, int index)
            {
                m_DataType = type;
                m_ViewID = index;
            }
            /// <summary>
            /// Fallback used when a slot has no default, matching the point's own official view 0.
            /// </summary>
            public static DefultViewData Defult = new DefultViewData(ViewDataType.Official, 0);
            public override string ToString()
            {
                string str = string.Format("{0} {1}", m_DataType.ToString(), m_ViewID);
                return str;
            }

            public static DefultViewData Convert(string stringValue)
            {
                if (string.IsNullOrEmpty(stringValue))
                {
                    return new DefultViewData(ViewDataType.Official, 0);
                }
                string[] strs = stringValue.Split(' ');
                // The type is parsed by enum name, which is the same text ToString writes.
                ViewDataType type = (ViewDataType)System.Enum.Parse(typeof(ViewDataType), strs[0]);
                int index = int.Parse(strs[1]);
                return new DefultViewData(type, index);

            }
        }
        public enum ViewDataType
        {
            Official,//官方视角
            Custom//用户视角
        }

    }
}
