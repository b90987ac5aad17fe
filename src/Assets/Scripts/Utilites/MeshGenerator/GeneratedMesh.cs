using UnityEngine;

namespace Assets.Scripts.Utilites.MeshGenerator
{
    /// <summary>
    /// A mesh built in code; ColorVerts is the colour of all its vertices.
    /// </summary>
    public class GeneratedMesh : MonoBehaviour
    {
        [SerializeField]
        private Color _colorVerts = Color.white;

        public Color ColorVerts
        {
            get { return _colorVerts; }
            set
            {
                _colorVerts = value;
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null)
                {
                    return;
                }
                Color[] colors = new Color[filter.sharedMesh.vertices.Length];
                for (int i = 0; i < colors.Length; i++)
                {
                    colors[i] = value;
                }
                filter.sharedMesh.colors = colors;
            }
        }
    }
}
