using UnityEngine;

namespace Assets.Scripts.Core.SpriteManager
{
    /// <summary>
    /// Extension forms for tk2d sprites and text meshes.
    /// </summary>
    public static class SpriteExtensions
    {
        public static void SetSprite(this tk2dBaseSprite sprite, string collection, string spriteName)
        {
            SpriteManager.SetSprite(sprite, collection, spriteName);
        }

        /// <summary>
        /// Keeps the colour and sets its alpha (clamped to 0..1).
        /// </summary>
        public static void SetAlpha(this tk2dBaseSprite sprite, float alpha)
        {
            if (sprite == null)
            {
                return;
            }
            Color c = sprite.color;
            sprite.color = new Color(c.r, c.g, c.b, Mathf.Clamp(alpha, 0f, 1f));
        }

        public static void SetAlpha(this tk2dTextMesh text, float alpha)
        {
            if (text == null)
            {
                return;
            }
            Color c = text.color;
            text.color = new Color(c.r, c.g, c.b, Mathf.Clamp(alpha, 0f, 1f));
        }
    }
}
