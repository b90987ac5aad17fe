// Stand-in for Unity's UI (UnityEngine.UI), not the library: the controls the game reads, as state.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    public class Button : Selectable { }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }
}
