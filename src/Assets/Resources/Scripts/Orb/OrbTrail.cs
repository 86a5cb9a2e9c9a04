/*
 * Freezes a set of trail renderers during pause by stopping emission and making their fade time
 * infinite, then restores the first trail's recorded time to all of them.
 */
using UnityEngine;
using Utils;

public class OrbTrail : MonoBehaviour {
    public TrailRenderer[] Trails;

    private float _initialTime;

    public void Setup() {
        _initialTime = Trails[0].time;
    }

    public void SetPause(bool paused) {
        var time = paused ? Mathf.Infinity : _initialTime;
        for (var i = 0; i < Trails.Length; i++) {
            Trails[i].emitting = !paused;
            Trails[i].time = time;
        }
    }
}
