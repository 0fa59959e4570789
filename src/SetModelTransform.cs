using UnityEngine;

/// <summary>
/// 模型要摆放到的角度、位置和缩放，由 FourDExperienceModelControl 应用到模型上
/// </summary>
public class SetModelTransform : MonoBehaviour
{
    public Vector3 rot;
    public Vector3 pos;
    /// <summary>
    /// Defaults to one, so an unset scale keeps full size.
    /// </summary>
    public Vector3 scale = Vector3.one;
    public bool setIsSupportGyro;   //是否支持陀螺仪
}
