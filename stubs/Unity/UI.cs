// Stand-in for the Unity engine's UI (namespaces UnityEngine.UI, UnityEngine.Events) and for
// TextMesh Pro (namespace TMPro): a button whose onClick the host invokes when it is clicked, and
// texts and input fields that hold their text.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
