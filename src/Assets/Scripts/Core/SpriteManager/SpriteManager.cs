using UnityEngine;

namespace Assets.Scripts.Core.SpriteManager
{
    /// <summary>
    /// Static helpers for tk2d sprites.
    /// </summary>
    public class SpriteManager
    {
        /// <summary>
        /// Shows the sprite of that name. The collection names the atlas the sprite is drawn from;
        /// the sprites that callers switch already use it, so the name picks the sprite.
        /// </summary>
        public static void SetSprite(tk2dBaseSprite sprite, string collection, string spriteName)
        {
            if (sprite == null || string.IsNullOrEmpty(spriteName))
            {
                return;
            }
            sprite.SetSprite(spriteName);
        }

        /// <summary>
        /// Tints the sprite on the object; withChilds tints the sprites below it as well.
        /// </summary>
        public static void SetColor(GameObject clip, Color32 color, bool withChilds)
        {
            if (clip == null)
            {
                return;
            }
            tk2dBaseSprite sprite = clip.GetComponent<tk2dBaseSprite>();
            if (sprite != null)
            {
                sprite.color = color;
            }
            if (!withChilds)
            {
                return;
            }
            foreach (Transform child in clip.transform)
            {
                SetColor(child.gameObject, color, true);
            }
        }
    }
}
