/*
 * A UI Button that plays a configurable sound clip on each click and holds the click subscription
 * in its own disposable, so Dispose ends it.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace Menu {
    [DisallowMultipleComponent] 
    [AddComponentMenu("UI/Button - Improved")]
    public class ButtonImproved : Button, IDisposable {

        [SerializeField] public bool HasSoundEffect = true;
        [SerializeField] public ClipIdentifier ClipId = ClipIdentifier.MenuButton;

        private readonly CompositeDisposable _disposer = new CompositeDisposable();

        public void Dispose() {
            _disposer?.Dispose();
        }

        protected override void Start() {
            base.Start();
            // HasSoundEffect is read only once, in Start, so changing it later neither adds nor
            // removes the sound.
            if (HasSoundEffect)
            {
                this.OnClickAsObservable().Subscribe(_ => SoundSystem.Instance.PlaySound(ClipId)).AddTo(_disposer);
            }
        }
    }
}
