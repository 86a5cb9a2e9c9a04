/*
 * Draws shields from touch input. A touch start spawns a shield from the prefab and touch moves
 * extend it at world positions. Release, or hitting a limit, finishes the shield. Pause toggles
 * the touch recognizer, and game over ends any shield in progress before disabling input.
 */
using System.Collections.Generic;
using UnityEngine;
using Events;
using Game.Player.Input;
using UniRx;
using Utils;

namespace Game.Player {
	public class PlayerManager : ImprovedMono
	{
		public Camera Camera;
		public TouchInput Input;
		public PlayerShield ShieldPrefab;
		
		private PlayerShield _currentShield;
		public List<PlayerShield> ActiveShields;

		public void Setup() {
			Camera = Camera.main;
			ActiveShields = new List<PlayerShield>();
			
			Input.Setup();
			Input.OnTouchBeginEvent += OnCastBegin;
			Input.OnTouchUpdateEvent += OnCastUpdate;
			Input.OnTouchEndEvent += OnCastEnd;

			this.OnEvent<GamePauseEvent>().Subscribe(evt => {
				Input.SetRecognizerActive(!evt.Paused);
			}).AddTo(Disposer);

			this.OnEvent<GameOverEvent>().Subscribe(evt => {
				OnCastEnd();
				Input.SetRecognizerActive(false);
			}).AddTo(Disposer);
		}

		private void OnCastBegin() {
			_currentShield = Instantiate(ShieldPrefab);
			_currentShield.Setup(this);
			_currentShield.BeginDrawing(ScreenToWorld(Input.TouchPosition));
		}

		private void OnCastUpdate() {
			if (_currentShield == null) {
				return;
			}

			// Drawing stops early once the shield count or this shield's length limit is reached.
			if (!CanCast()) {
				OnCastEnd();
				return;
			}
			
			_currentShield.UpdateDrawing( ScreenToWorld(Input.TouchPosition));
		}

		private void OnCastEnd() {
			if (_currentShield == null) {
				return;
			}

			_currentShield.EndDrawing(ScreenToWorld(Input.TouchPosition));
			_currentShield = null;
		}

		private bool CanCast() {
			// Allows one shield above MaxShieldsDrawn: with a limit of 3, drawing stops only at 4
			// active shields.
			if (ActiveShields.Count >= GameConstants.MaxShieldsDrawn + 1) {
				return false;
			}

			if (_currentShield.TotalDistance >= _currentShield.Config.MaxLength) {
				return false;
			}

			return true;
		}

		public bool CheckForExcessShields() {
			// Returns true only when over the limit, after calling Destroy on the first listed
			// shield.
			if (ActiveShields.Count <= GameConstants.MaxShieldsDrawn) {
				return false;
			}

			ActiveShields[0].Destroy();
			return true;
		}

		private Vector2 ScreenToWorld(Vector2 pos) {
			return Camera.ScreenToWorldPoint(pos);
		}
	}    
}
