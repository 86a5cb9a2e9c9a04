/*
 * Prepares persistent state in the first scene: it clears all saved PlayerPrefs whenever the
 * stored version differs from the current game version, creates the sound and mission tracker
 * systems, then loads the Menu scene.
 */
using Game;
using Game.MissionTrackerSystem;
using UnityEngine;
using Utils;

namespace Initialization {
    public class InitSceneInitializer : ImprovedMono {
        public Camera MainCamera;
        public SoundSystem SoundSystemPrefab;
        public MissionTrackerSystem MissionTrackerSystemPrefab;

        protected override void OnAwake() {
            base.OnAwake();

            if (!PlayerPrefs.GetString(GameConstants.GameVersionKey).Equals(GameConstants.GameVersion)) {
                PlayerPrefs.DeleteAll();
                // Saving the version again right after DeleteAll stops the wipe from repeating on
                // the next launch.
                PlayerPrefs.SetString(GameConstants.GameVersionKey, GameConstants.GameVersion);
            }
            
            var soundSystem = Instantiate(SoundSystemPrefab);
            soundSystem.Setup(MainCamera.transform.position);

            var missionTrackerSystem = Instantiate(MissionTrackerSystemPrefab);
            missionTrackerSystem.Setup();
            
            SceneHelper.LoadScene("Menu");
        }
    }
}
