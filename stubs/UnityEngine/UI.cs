// Stand-in for the Unity engine's UI, events, event system and scene manager.
using System.Linq;

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color = new Color(1f, 1f, 1f);
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic {
        public string text;
    }

    public class Image : Graphic {
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        UnityAction calls;

        public void AddListener(UnityAction call) {
            calls += call;
        }

        public void Invoke() {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems {
    public interface IEventSystemHandler {
    }

    public class BaseEventData {
    }

    public static class ExecuteEvents {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>
        /// Calls the function on every component of the target that is a T.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
            var handlers = target.components.OfType<T>().ToList();
            handlers.ForEach(h => functor(h, eventData));
            return handlers.Count > 0;
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
    }

    public static class SceneManager {
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };

        /// <summary>
        /// Loads the scene at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName) {
            Engine.loading = sceneName;
        }
    }
}
