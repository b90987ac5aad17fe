using UnityEngine;

namespace Assets.Scripts.Npc
{
    /// <summary>
    /// Lets an NPC swap its face's animation library for another set of clips (for example a
    /// special walk); NpcBase goes back to the default library when the other one lacks a clip.
    /// Put on an NPC prefab with AlternativeLibrary (and ActiveAlternativeAnimation to start with
    /// it); NpcBase adds a bare one to every other NPC.
    /// </summary>
    public class AlternativeAnimation : MonoBehaviour
    {
        public enum AnimationTypeE
        {
            Default,
            Alternative
        }

        public tk2dSpriteAnimation AlternativeLibrary;
        public bool ActiveAlternativeAnimation;

        private NpcBase _npc;
        private tk2dSpriteAnimation _defaultLibrary;

        public void Init(NpcBase npc)
        {
            _npc = npc;
            tk2dSpriteAnimator animator = GetAnimator();
            if (animator == null)
            {
                return;
            }
            _defaultLibrary = animator.Library;
            if (ActiveAlternativeAnimation)
            {
                SwitchAnimationToType(AnimationTypeE.Alternative);
            }
        }

        /// <summary>
        /// For an NPC without alternative clips: the face's own library is the only one.
        /// </summary>
        public void InitDefaultAnimation()
        {
            tk2dSpriteAnimator animator = GetAnimator();
            _defaultLibrary = animator != null ? animator.Library : null;
            AlternativeLibrary = null;
            ActiveAlternativeAnimation = false;
        }

        public void SwitchAnimationToType(AnimationTypeE type)
        {
            tk2dSpriteAnimator animator = GetAnimator();
            tk2dSpriteAnimation library = type == AnimationTypeE.Alternative ? AlternativeLibrary : _defaultLibrary;
            if (animator == null || library == null)
            {
                return;
            }

            ActiveAlternativeAnimation = type != AnimationTypeE.Default;
            if (animator.Library == library)
            {
                return;
            }
            string clipName = animator.CurrentClip != null ? animator.CurrentClip.name : null;
            animator.Library = library;
            // The clip that was playing goes on from the new library when it has one.
            if (clipName != null && animator.GetClipByName(clipName) != null)
            {
                animator.Play(clipName);
            }
        }

        private tk2dSpriteAnimator GetAnimator()
        {
            return _npc != null ? _npc.GetNpcCompsData().AnimatorComp : null;
        }
    }
}
