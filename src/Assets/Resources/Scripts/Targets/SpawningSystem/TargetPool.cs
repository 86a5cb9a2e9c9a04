/*
 * Keeps hidden Target instances in a queue, parented under the pool object: Setup pre-creates
 * MaxTargets of them, FromPool hands one out visible and collidable, and ToPool hides it again.
 * The pool grows by five whenever it runs dry, so a MaxTargets of 0 starts it empty.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Utils;

namespace Game.Targets.SpawningSystem {
    public class TargetPool : ImprovedMono {
        private Queue<Target> _targetQueue;
        private TargetSpawnerConfig _config;

        public void Setup(TargetSpawnerConfig config) {
            _targetQueue = new Queue<Target>();
            _config = config;

            IncreasePool(config.MaxTargets);
        }

        private void IncreasePool(int amount) {
            for (var i = 0; i < amount; ++i) {
                var targetRef = Instantiate(_config.TargetPrefab);
                targetRef.transform.SetParent(transform);
                ToPool(targetRef);
            }
        }

        public void ToPool(Target target) {
            target.SpriteRenderer.enabled = false;
            target.Collider.enabled = false;
            _targetQueue.Enqueue(target);
        }

        public Target FromPool() {
            if (_targetQueue.Count == 0) {
                IncreasePool(5);
            }

            Target target = _targetQueue.Dequeue();
            target.ResetTarget();

            target.SpriteRenderer.enabled = true;
            // A zero-length fade restores full alpha for a target that faded out before it went
            // back to the pool.
            target.SpriteRenderer.DOFade(1f, 0f);
            target.Collider.enabled = true;

            return target;
        }
    }
}
