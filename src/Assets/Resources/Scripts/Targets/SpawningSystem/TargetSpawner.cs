/*
 * Defines a game mode's settings and the component that keeps targets on the field. Setup takes a
 * config, works out a world-space spawn rectangle from viewport anchors, builds a TargetPool and
 * places the starting targets; Update then spawns on a timer until the count cap is hit. Targets
 * move from the pool into an active list and return through Remove, which RoundTargetSoft calls
 * when its disable tween ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Events;
using UniRx;
using UnityEngine;
using Utils;
using Utils.Cameras;

namespace Game.Targets.SpawningSystem {
    [CreateAssetMenu(menuName = "LORVIVIO/TargetSpawner", fileName = "TargetSpawnerConfig")]
    public class TargetSpawnerConfig : ScriptableObject {
        public string UniqueId;

        [Space] public Target TargetPrefab;

        [Space, Tooltip("1 for early development casual, affects the orbs movement speed"), Range(0.1f, 10)]
        public float Difficulty;

        [Space] public int StartingTargets;
        [Tooltip("How many targets to spawn every second")]
        public float SpawnRate;
        [Tooltip("0 for no limit")]
        public int MaxTargets;

        [Header("Lose conditions")]
        public bool UsePlayerHealth;
        public bool LoseIfTargetMissed;
        public bool LoseIfTargetMaxReached;
        [Tooltip("0 for no limit")]
        public float TimeLimit;

        [Header("Scaling")]
        [Tooltip("Scale the target from 0 to 1 when spawning?")]
        public bool ScaleIn;
        [Tooltip("Scale the target from 1 to 0 after it has been spawned and has reached scale 1 and mark it as missed?")]
        public bool ScaleOut;
        [Tooltip("The time it takes to go from one scale to another")]
        public float ScaleTime;
        
        [Space, Tooltip("Default text shown in the game over screen")]
        public string LoseCondition;
    }

    public class TargetSpawner : ImprovedMono {
        public TargetSpawnerConfig Config;
        public bool Paused;

        private TargetPool _pool;
        private List<Target> _activeTargets;

        private float _spawnTimer;

        private Vector2 _minCoords;
        private Vector2 _maxCoords;

        private System.Random _rand;

        private Vector3 _targetScale;

        // Values between 0 and 1
        public void Setup(TargetSpawnerConfig config) {
            // With the 0.1 inset applied in the overload, these anchors give a spawn area from 20%
            // to 80% of the width and from 50% to 80% of the height.
            Vector2 spawnAnchorMin = new Vector2(0.1f, 0.5f);
            Vector2 spawnAnchorMax = new Vector2(0.9f, 0.9f);
            Setup(config, spawnAnchorMin, spawnAnchorMax);
        }
        // Values between 0 and 1
        public void Setup(TargetSpawnerConfig config, Vector2 spawnAnchorMin, Vector2 spawnAnchorMax) {
            // Config is stored first because the pool, Add and each Target.Scale read it.
            Config = config;

            float spriteWidth = Config.TargetPrefab.SpriteRenderer.sprite.rect.size.x;
            float screenWidthUnits = Screen.width * GameConstants.TargetScale;

            _targetScale = new Vector3(screenWidthUnits / spriteWidth, screenWidthUnits / spriteWidth, 1);
            _targetScale.x = 0.75f;
            _targetScale.y = 0.75f;
            
            Log.General("Width: " + spriteWidth + " screen width: " + Screen.width, DebugLogType.General);
            Log.General("Scale: " + _targetScale, DebugLogType.General);

            OnEvent<GamePauseEvent>().Subscribe(evt => { Paused = evt.Paused; }).AddTo(Disposer);

            // A depth of 10 is the same camera distance the orb uses.
            _minCoords = GameCamera.MainCamera.ViewportToWorldPoint(new Vector3(spawnAnchorMin.x + .1f, spawnAnchorMin.y, 10f));
            _maxCoords = GameCamera.MainCamera.ViewportToWorldPoint(new Vector3(spawnAnchorMax.x - .1f, spawnAnchorMax.y - .1f, 10f));

            _rand = new System.Random();

            GameObject targetPoolGo = new GameObject {name = "TargetPool"};
            _pool = targetPoolGo.AddComponent<TargetPool>();
            _pool.Setup(Config);

            Log.General("Using config: " + Config.name, DebugLogType.General);

            _activeTargets = new List<Target>();
            for (var i = 0; i < Config.StartingTargets; ++i) {
                Add();
            }
        }

        private void Update() {
            if (Paused) {
                return;
            }

            // When the cap is reached, either a game-over event is published and the timer keeps
            // running, or the frame ends with the timer held until a target is removed.
            if (Config.MaxTargets > 0 && _activeTargets.Count >= Config.MaxTargets) {
                if (Config.LoseIfTargetMaxReached) {
                    Publish(new GameOverEvent("Too many targets on the field!"));
                } else {
                    return;
                }
            }

            _spawnTimer += Time.deltaTime;

            // Spawns once the elapsed time covers one interval, e.g. SpawnRate 2 spawns after 0.5
            // s; resetting to 0 drops any leftover time, and a SpawnRate of 0 never spawns here.
            if (_spawnTimer * Config.SpawnRate < 1f) {
                return;
            }

            Add();
            _spawnTimer = 0;
        }

        private Vector2 RandomPosition() {
            Vector3 position = default(Vector3);
            // Resamples until the point is at least 1 world unit from every active target's
            // position.
            do {
                position.x = _minCoords.x + (float)_rand.NextDouble() * (_maxCoords.x - _minCoords.x);
                position.y = _minCoords.y + (float)_rand.NextDouble() * (_maxCoords.y - _minCoords.y);
            } while (_activeTargets.Any(element => Vector3.Distance(position, element.transform.position) < 1f));

            return position;
        }

        /// <summary>
        /// Called from a target's disable tween; the target goes back to the pool and leaves the
        /// active list, which frees room under MaxTargets.
        /// </summary>
        public void Remove(Target target) {
            _pool.ToPool(target);
            _activeTargets.Remove(target);
        }

        private void Add() {
            Target target = _pool.FromPool();
            // Spawner must be set before Scale, which reads the config through it.
            target.Spawner = this;
            _activeTargets.Add(target);
            target.transform.position = RandomPosition();
            target.Scale(_targetScale);
        }
    }
}
