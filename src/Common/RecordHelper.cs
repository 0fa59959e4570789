/*
 * Keeps one recording at a time in static state: StartRecord creates it for an action, OnRecord
 * adds elapsed seconds only while recording, button triggers are stamped with the running time,
 * GetRecord hands out a copy, and FinishRecord stops and drops it.
 */
using UnityEngine;
using NewKeJian.Data;

namespace Common
{
    public static class RecordHelper  
    {
        static SavedViewData.CustomViewData.RecordData m_Data;
        static bool m_IsInRecord;
        public static void StartRecord(int actionid)
        {
            m_Data = new SavedViewData.CustomViewData.RecordData();
            m_Data.m_ActionIndex = actionid;
            m_Data.m_RecTime = 0f;
            m_IsInRecord = true;
        }

        public static void OnRecord(float delta)
        {
            if (m_IsInRecord)
            {
                m_Data.m_RecTime += delta;
            }
        }
        public static void RecordModelBtnTrig(int id)
        {
            if (m_IsInRecord)
            {
                m_Data.RecordModelBtnTrig(id);
            }
        }

        public static SavedViewData.CustomViewData.RecordData GetRecord()
        {
            // A copy is returned so that later recording does not change data already handed out.
            // It needs a current record, so it must be called after StartRecord and before
            // FinishRecord.
            return new SavedViewData.CustomViewData.RecordData(m_Data);
        }
        public static void FinishRecord()
        {
            m_IsInRecord = false;
            m_Data = null;
        }
    }
}
