/*
 * ScriptableObject holding a model's mirror object names from the bundle.
 */
using UnityEngine;

namespace CyriZo.Data
{
    public class ModelMirrorData : ScriptableObject
    {
        public string[] m_ModelMirrorObjs;

        public ModelMirrorData() { m_ModelMirrorObjs = new string[0]; }
    }
}
