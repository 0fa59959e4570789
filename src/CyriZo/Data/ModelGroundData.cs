/*
 * ScriptableObject holding a model's ground object names as loaded from the bundle. ToString joins
 * the entries with tabs and Convert splits them back.
 */
using UnityEngine;

namespace CyriZo.Data
{
    public class ModelGroundData : ScriptableObject
    {
        public string[] m_ModelGroundObjs;

        public ModelGroundData() { m_ModelGroundObjs = new string[0]; }

        public ModelGroundData(string[] values) { m_ModelGroundObjs = values; }

        public override string ToString()
        {
            string str = string.Empty;
            for (int i = 0; i < m_ModelGroundObjs.Length; i++)
            {
                str += m_ModelGroundObjs[i];
                if (i != m_ModelGroundObjs.Length - 1) 
                    str += "\t";
            }
            return str;
        }

        public static ModelGroundData Convert(string stringValue)
        {
            // An empty string yields one empty entry, not an empty array.
            string[] strings = stringValue.Split('\t');
            ModelGroundData data = new ModelGroundData(strings);
            return data;
        }
    }
}
