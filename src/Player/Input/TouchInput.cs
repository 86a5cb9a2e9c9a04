/*
 * Turns single-touch TouchKit input inside a screen rectangle into begin, update and end events,
 * each preceded by an update of TouchPosition. Setup builds the rectangle and recognizer and must
 * run before SetRecognizerActive. While a touch is held, LateUpdate refreshes the position every
 * frame.
 */
using System;
using UnityEngine;
using Utils;

namespace Game.Player.Input {
	public class TouchInput : ImprovedMono
	{
		public event Action OnTouchBeginEvent;
		public event Action OnTouchUpdateEvent;
		public event Action OnTouchEndEvent;

		private TKRect _touchRect;

		private TKAnyTouchRecognizer _touchRecognizer;

		private bool _isTouching = false;

		public Vector2 TouchPosition;
		public bool _inputEnabled;

		public void Setup() {
			// The default area spans 10% to 90% of the width and 7.5% to 50% of the height.
			Vector2 touchAreaAnchorMin = new Vector2(0.1f, 0.075f);
			Vector2 touchAreaAnchorMax = new Vector2(0.9f, 0.5f);
			Setup(touchAreaAnchorMin, touchAreaAnchorMax);
		}

		public void Setup(Vector2 touchAreaAnchorMin, Vector2 touchAreaAnchorMax) {
			TouchKit.instance.designTimeResolution = new Vector2(Screen.width, Screen.height);
			TouchKit.instance.maxTouchesToProcess = 1;
			// Anchors are screen fractions: on a 1080×1920 screen the defaults give x 108, y 144,
			// width 864, height 816.
			_touchRect = new TKRect(Screen.width *  touchAreaAnchorMin.x, Screen.height * touchAreaAnchorMin.y, Screen.width * (touchAreaAnchorMax.x - touchAreaAnchorMin.x), Screen.height * (touchAreaAnchorMax.y - touchAreaAnchorMin.y));
			_touchRecognizer = new TKAnyTouchRecognizer(_touchRect);
			_touchRecognizer.boundaryFrame = _touchRect;
			
			_touchRecognizer.onEnteredEvent += (r) => {
				_isTouching = true;
				TouchPosition = _touchRecognizer.touchLocation();
				OnTouchBeginEvent?.Invoke();
			};
			
			_touchRecognizer.onExitedEvent += (r) => {
				_isTouching = false;
				OnTouchEndEvent?.Invoke();
			};

			SetRecognizerActive(true);
		}

		public void SetRecognizerActive(bool active) {
			if (active) {
				TouchKit.addGestureRecognizer(_touchRecognizer);
				_inputEnabled = true;
			}
			else {
				// Disabling when already disabled does nothing, so game over after a pause does
				// not remove the recognizer a second time.
				if (!_inputEnabled) {
					return;
				}

				TouchKit.removeGestureRecognizer(_touchRecognizer);
				_inputEnabled = false;
			}
		}
		
		private void UpdateTouch() {
			if (!_isTouching) {
				return;
			}
			
			TouchPosition = _touchRecognizer.touchLocation();
			OnTouchUpdateEvent?.Invoke();
		}

		private void LateUpdate() {
			UpdateTouch();
		}
	}    
}
