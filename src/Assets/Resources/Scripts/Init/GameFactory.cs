/*
 * Creates the game scene's runtime objects from prefab references assigned on this asset: each
 * Initialize method instantiates one prefab, calls its Setup with the parts of the mode config it
 * needs, and returns the instance. The calls are independent except that InitializeGameOverPanel
 * takes the ScoreManager returned by InitializeScoreManager, so the score manager has to be
 * created first. The score manager's canvas starts hidden and is left for the caller to enable
 * once the rest of the scene is ready.
 */
using System;
using Events;
using Game;
using Game.ScoreSystem;
using Game.Targets.SpawningSystem;
using Menu;
using PlayArea;
using UnityEngine;
using Game.Player;
using GameOrb;
using Object = UnityEngine.Object;

namespace Initialization {
    [CreateAssetMenu(menuName = "LORVIVIO/GameFactory")]
    public class GameFactory : ScriptableObject {
        public AreaBorders BordersPrefab;
        public TargetSpawner SpawnerPrefab;
        
        [Space]
        public ScoreManager ScoreManagerPrefab;
        public GameOverPanel GameOverPanelPrefab;

        public PlayerManager PlayerPrefab;

        public Orb OrbPrefab;

        public AreaBorders InitializeBorders(TargetSpawnerConfig config) {
            var borders = Instantiate(BordersPrefab);
            borders.Setup(config.UsePlayerHealth);

            return borders;
        }

        public TargetSpawner InitializeTargetSpawner(TargetSpawnerConfig config) {
            var spawner = Instantiate(SpawnerPrefab);
            spawner.Setup(config);

            return spawner;
        }

        public PlayerManager InitializePlayer() {
            var player = Instantiate(PlayerPrefab);
            player.Setup();

            return player;
        }

        /// <summary>
        /// The multiplier goes to Orb.Setup, which clamps it to 0.1–10 and scales both base speed
        /// and per-hit speed gain by it; the default of 1 keeps the base values.
        /// </summary>
        public Orb InitializeOrb(float velocityMultiplier = 1) {
            var orb = Instantiate(OrbPrefab);
            orb.Setup(velocityMultiplier);

            return orb;
        }

        public ScoreManager InitializeScoreManager(TargetSpawnerConfig config) {
            var scoreManager = Instantiate(ScoreManagerPrefab);
            scoreManager.Setup(config);
            scoreManager.Canvas.enabled = false;

            return scoreManager;
        }
        
        public GameOverPanel InitializeGameOverPanel(ScoreManager scoreManager, TargetSpawnerConfig config) {
            var gameOverPanel = Instantiate(GameOverPanelPrefab);
            gameOverPanel.Setup(scoreManager, config);

            return gameOverPanel;
        }
    }
}
