/*
 * Component that stores one ViewPoint_KeJian, read and written through the ViewPD property.
 */
using UnityEngine;
namespace NewKeJian.Data
{
    public class SeeViewData : MonoBehaviour
    {
        ViewPoint_KeJian viewData;
        public ViewPoint_KeJian ViewPD
        {
            set { viewData = value; }
            get { return viewData; }
        }

    }
}
