/*
 * Exposes a static camera reference. It is this object's camera once it has awakened; before that,
 * Camera.main is looked up lazily and cached.
 */
using UnityEngine;
using Utils;

namespace Utils.Cameras
{
    [RequireComponent(typeof(Camera))]
    public class GameCamera : ImprovedMono
    {
        private static Camera _mainCamera;

        public static Camera MainCamera
        {
            get
            {
                if(_mainCamera != null)
                    return _mainCamera;
                _mainCamera = Camera.main;
                return _mainCamera;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            // Overwrites any Camera.main value already cached by the getter.
            _mainCamera = GetComponent<Camera>();
        }
    }
}
