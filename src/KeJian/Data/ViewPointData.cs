/*
 * Plain holder of a viewpoint's angle and position vectors, with no logic.
 */
using UnityEngine;

namespace KeJian.Data
{
    /// <summary>
    /// 4D课件的视角点数据
    /// </summary>
    public class ViewPointData
    {
        public Vector3 m_AngleVector;
        public Vector3 m_PosVector;
    }
}
