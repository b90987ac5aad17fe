using UnityEngine;
using Assets.Scripts.Core.GameObjectManager;

namespace App.View
{
    /// <summary>
    /// Wrapper around a tk2dTextMesh on a container. SetText, SetActive and GetText do nothing
    /// while it is uninitialised.
    /// </summary>
    public class TKText
    {
        GameObject _container;
        bool _isInit;
        tk2dTextMesh _textMesh;
        bool _roundCoords = true;


        /// <summary>
        /// TKText initialize
        /// </summary>
        /// <param name="container">Container of tk2dTextMesh</param>
        /// <param name="roundCoords">round coordinates? (for pixel fonts, default = false)</param>
        public TKText(GameObject container, bool roundCoords = false)
        {
            _container = container;

            // With a null container, or with no tk2dTextMesh on it, _isInit stays false.
            if (_container == null)
                return;

            _roundCoords = roundCoords;
            _textMesh = _container.GetComponent<tk2dTextMesh>();

            if (_textMesh == null)
                return;

            _isInit = true;

            RoundCoords();
        }


        void RoundCoords()
        {
            if(!_roundCoords) return;

            Vector3 pos = _container.transform.position;
            // Floors x and y to whole units, for example (3.7, -1.2) becomes (3, -2). The z value
            // is kept.
            _container.transform.position = new Vector3(Mathf.Floor(pos.x), Mathf.Floor(pos.y), pos.z);
        }

        /// <summary>
        /// Set text, color and size
        /// </summary>
        /// <param name="text">text</param>
        /// <param name="roundCoords">round coordinates? (for pixel fonts, default = false)</param>
        /// <param name="color">color of text</param>
        public void SetText(string text, bool roundCoords = false, Color color = new Color())
        {
            if (!_isInit)
                return;

            if (text == null)
                text = string.Empty;

            // Style codes and newlines are not drawn, so they are not counted. Under tk2d inline
            // styling, ^C takes 10 characters and ^c takes 6. For example, "^cF00FRed" has 9
            // characters minus 6, which gives 3.
            int chars = text.Length;
            
            if (_textMesh.inlineStyling)
            {
                int cc = Assets.Scripts.Utilites.Json.TextUtils.CountSubString(text, "^C");
                int cnc = Assets.Scripts.Utilites.Json.TextUtils.CountSubString(text, "^c");
                int cn = Assets.Scripts.Utilites.Json.TextUtils.CountSubString(text, "\n");
                chars -= cc * 10 + cnc * 6 + cn * 1;
            }

            // maxChars is sized before the text is assigned so the mesh can hold it.
            _textMesh.maxChars = chars;
            _textMesh.text = text;

            // A colour left at its default keeps the text's current colour.
            if (color != new Color())
                SetColor(color);

            _textMesh.Commit();


            // Rounding needs both this argument and the constructor flag, because RoundCoords also
            // checks _roundCoords.
            if (roundCoords)
                RoundCoords();
        }

        /// <summary>
        /// Returns current raw text
        /// </summary>
        /// <returns>raw text</returns>
        public string GetText()
        {
            if (!_isInit || _textMesh == null)
                return string.Empty;
            return _textMesh.text;
        }

        /// <summary>
        /// Destroy textmesh (unlink it)
        /// </summary>
        public void Destruct()
        {
            // Only the references are dropped; the GameObject itself is left in place.
            _container = null;
            _textMesh = null;

        }

        /// <summary>
        /// Count characters
        /// </summary>
        /// <returns>Count characters</returns>
        public int CountChars()
        {
            // Returns the count set by the last SetText. It dereferences _textMesh, so the
            // instance must be initialised and not destructed.
            return _textMesh.maxChars;
        }


        /// <summary>
        /// Set color of text
        /// </summary>
        /// <param name="color">color</param>
        public void SetColor(Color color)
        {
            if (_textMesh == null)
                return;

            _textMesh.color = color;
            _textMesh.Commit();
        }

        /// <summary>
        /// SetActive on container
        /// </summary>
        /// <param name="value">bool active value</param>
        public void SetActive(bool value)
        {
            if (!_isInit)
                return;

            GOManager.SetActive(_container, value);
        }

        public GameObject GetContainer() 
        {
            return _container;
        }


    }
}
