/*
 * Unity component that forwards each Update, FixedUpdate and LateUpdate call to the matching
 * FrameCreator action list.
 */
using UnityEngine;

namespace Assets.Scripts.Core.FrameManager
{
    public class FrameCreatorScript : MonoBehaviour
    {
        void Update()
        {
            FrameCreator.InvokeNormal();
        }

        void FixedUpdate()
        {
            FrameCreator.InvokeFixed();
        }

        void LateUpdate()
        {
            FrameCreator.InvokeLateUpdate();
        }
    }
}
