/*
 * Attaches one ViewPointData to a view button object through a plain get/set property.
 */
using KeJian.Data;
using UnityEngine;

/// <summary>
/// 4D课件视角按钮上保存的视角点
/// </summary>
public class SeeViewData : MonoBehaviour
{
    ViewPointData viewData;
    public ViewPointData ViewPD
    {
        set { viewData = value; }
        get { return viewData; }
    }
}
