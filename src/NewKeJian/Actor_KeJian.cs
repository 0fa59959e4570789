/*
 * Extends BaseActor with a ShowViewToggleUIImg method whose body is empty, so calling it changes
 * nothing.
 */
using NewKeJian.Manager;
using NewKeJian.UI;
using CyriZo.Player;
using UnityEngine;
using UnityEngine.Events;
namespace NewKeJian
{
    public class Actor_KeJian : BaseActor
    {
        public void ShowViewToggleUIImg(bool able)
        {
        }
    }
}
