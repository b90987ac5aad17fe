using UnityEngine;

namespace App.View
{
    /// <summary>
    /// Wrapper around a tk2d sprite on a container, as TKText is around a text mesh.
    /// </summary>
    public class TKSprite
    {
        GameObject _container;
        tk2dBaseSprite _sprite;
        bool _isInit;

        public TKSprite(GameObject container)
        {
            _container = container;

            // With a null container, or with no sprite on it, _isInit stays false.
            if (_container == null)
                return;

            _sprite = _container.GetComponent<tk2dBaseSprite>();

            if (_sprite == null)
                return;

            _isInit = true;
        }

        /// <summary>
        /// Unlinks the sprite; the GameObject itself is left in place.
        /// </summary>
        public void Destruct()
        {
            _container = null;
            _sprite = null;
            _isInit = false;
        }
    }
}
