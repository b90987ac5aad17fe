/*
 * Unity component that forwards hover over the clip's collider to a GestureButton, only while the
 * button allows hover, is active and menu mouse control is on.
 */
using App.Core.ButtonsManager;
using Assets.Scripts.Controllers.Game;
using UnityEngine;

namespace Assets.Scripts.Core.ButtonsManager
{
    public class MouseOverHandler : MonoBehaviour
    {
        private GestureButton button;

        public void Init(GestureButton button)
        {
            this.button = button;
        }

        public void OnMouseOver()
        {
            if (button.GetMouseOver() && button.Active && MenuInputManager.Instance.mouseControl)
            { 
                button.MouseOver();
            }
        }

        public void OnMouseExit()
        {
        }
    }
}
