/*
 * Plain settable shape of the view list the server returns: view models plus one default-view
 * string. CustomViewData.Convert parses each model's ViewData and AnimationData strings and treats
 * Offical equal to 1 as official.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NewKeJian.Data
{
    public class ReceivedViewData
    {
        public ReceivedViewData()
        {
           
        }
        public List<ViewModel> ViewModels { get; set; }
        public string DefaultView { get; set; }
        public class ViewModel
        {
            public ViewModel()
            {
                
            }
            public int Id { get; set; }
            public int PointId { get; set; }
            public int ViewId { get; set; }
            public string ViewName { get; set; }
            public string ViewData { get; set; }
            public int Offical { get; set; }
            public string AnimationData { get; set; }
            public string PicUrl { get; set; }
        }
    }
}
