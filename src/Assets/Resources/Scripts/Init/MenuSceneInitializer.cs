/*
 * Starts the menu music through the shared SoundSystem instance when the menu scene awakes.
 */
using Game;
using UnityEngine;
using Utils;

namespace Initialization {
    public class MenuSceneInitializer : ImprovedMono {
        protected override void OnAwake() {
            base.OnAwake();
            SoundSystem.Instance.PlayMusic(ClipIdentifier.MenuMusic, 5);
        }
    }
}
