// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.Events): texts, images, buttons, sliders.
// Nothing is drawn; a host presses a button with Click.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        // Host: a click, which only an active, enabled button takes.
        public bool Click()
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Slider : Behaviour
    {
        float current;
        public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    // Stand-in for the ads service: always ready, and an ad ends at once with result.
    public static class Advertisement
    {
        public static ShowResult result = ShowResult.Finished;   // Host sets it.
        public static void Initialize(string gameId, bool testMode) { }
        public static bool isReady(string placementId = null) { return true; }
        public static void Show(string placementId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Stand-in: the game only names this namespace.
    public interface ISocialPlatform { }
}
