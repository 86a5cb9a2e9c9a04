// Stand-in for Unity's UI (UnityEngine.UI graphics and buttons), UnityEvent (UnityEngine.Events) and
// SceneManager (UnityEngine.SceneManagement): state holders; scene loads are carried out by the Engine stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour {
        public class ButtonClickedEvent : Events.UnityEvent {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        protected virtual void Start() {
        }
    }
}

namespace UnityEngine.Events {
    public class UnityEvent {
        private readonly List<Action> _listeners = new List<Action>();

        public void AddListener(Action call) => _listeners.Add(call);
        public void RemoveListener(Action call) => _listeners.Remove(call);

        public void Invoke() {
            foreach (var listener in _listeners.ToArray()) {
                listener();
            }
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager {
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene?.name, buildIndex = Engine.ActiveScene?.buildIndex ?? -1 };

        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
    }
}
