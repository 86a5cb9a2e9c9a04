// Stand-in for TouchKit (global namespace): reads the finger that the host sets on Input every frame and tells
// the registered recognizers when it enters or leaves their frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct TKRect {
    public float x, y, width, height;

    public TKRect(float x, float y, float width, float height) {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public bool contains(Vector2 point) => point.x >= x && point.x <= x + width && point.y >= y && point.y <= y + height;
}

public class TKAnyTouchRecognizer {
    public TKRect? boundaryFrame;
    public event Action<TKAnyTouchRecognizer> onEnteredEvent;
    public event Action<TKAnyTouchRecognizer> onExitedEvent;
    private bool _inside;

    public TKAnyTouchRecognizer(TKRect frame) {
        boundaryFrame = frame;
    }

    public Vector2 touchLocation() => Input.fingerPosition;

    internal void Recognize(bool down, Vector2 position) {
        var inside = down && (boundaryFrame == null || boundaryFrame.Value.contains(position));
        if (inside != _inside) {
            _inside = inside;
            (inside ? onEnteredEvent : onExitedEvent)?.Invoke(this);
        }
    }
}

public class TouchKit : MonoBehaviour {
    private static TouchKit _instance;
    private readonly List<TKAnyTouchRecognizer> _recognizers = new List<TKAnyTouchRecognizer>();

    /// <summary>
    /// Nothing here reads designTimeResolution or maxTouchesToProcess, so recognizer frames stay in
    /// the given units and only one finger is tracked, whereas TouchKit scales frames from the
    /// design-time resolution and caps the touches it processes.
    /// </summary>
    public Vector2 designTimeResolution;
    public int maxTouchesToProcess = 2;

    public static TouchKit instance {
        get {
            if (_instance == null) {
                var go = new GameObject("TouchKit");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TouchKit>();
            }

            return _instance;
        }
    }

    public static void addGestureRecognizer(TKAnyTouchRecognizer recognizer) {
        if (!instance._recognizers.Contains(recognizer)) {
            instance._recognizers.Add(recognizer);
        }
    }

    public static void removeGestureRecognizer(TKAnyTouchRecognizer recognizer) {
        instance._recognizers.Remove(recognizer);
    }

    private void Update() {
        foreach (var recognizer in _recognizers.ToArray()) {
            recognizer.Recognize(Input.fingerDown, Input.fingerPosition);
        }
    }
}
