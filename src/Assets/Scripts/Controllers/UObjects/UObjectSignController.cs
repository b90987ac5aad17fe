/*
 * Drives a sign's tk2d animation and text label, both found under the clip given to Init; SetText
 * and Play do nothing until Init has run.
 */
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.UObjects
{
    public class UObjectSignController : MonoBehaviour
    {
        private GameObject clip;
        private tk2dSpriteAnimator signAnimatior;
        private tk2dTextMesh signText;
        private bool init;


        public void Init(GameObject clip)
        {
            this.clip = clip;
            signAnimatior = clip.GetChildByName("UObjSign").GetComponent<tk2dSpriteAnimator>();
            signAnimatior.Sprite.scale = new Vector3(1, 1, 1);
            signText = clip.GetChildByName("Text").GetComponent<tk2dTextMesh>();
            init = true;
        }

        public void SetText(string text)
        {
            if(!init) return;
            // Commit rebuilds the mesh so the new text shows.
            signText.text = text;
            signText.Commit();
        }

        public void Play(string animation)
        {
            if(!init) return;
            // Unknown clip names are ignored rather than passed to the animator.
            if (signAnimatior.GetClipByName(animation) != null)
            {
                signAnimatior.Play(animation);
            }

        }
    }
}
