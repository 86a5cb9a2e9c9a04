/*
 * Plays sound effects, music and a looping shield sound through a single instance that persists
 * across scene loads. SoundConfig maps ClipIdentifier values to clips. Setup keeps the first
 * instance, destroys later ones, and loads sound and music volumes from PlayerPrefs into reactive
 * properties. Music and shield fades are held in tween fields, so each new fade, pause or volume
 * change can cancel the previous one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using UniRx;
using DG.Tweening;

namespace Game {
    [CreateAssetMenu(
        menuName = "LORVIVIO/Sounds",
        fileName = "SoundConfig")]
    public class SoundConfig : ScriptableObject {
        public List<SoundSystem.SoundClip> SoundClips;
    }

    public class SoundSystem : ImprovedMono {
        [Serializable]
        public class SoundClip {
            public ClipIdentifier Id;
            public AudioClip Clip;
        }

        public static SoundSystem Instance { get; private set; }

        public SoundConfig Config;
        public AudioSource MusicPlayer;
        public AudioSource ShieldPlayer;

        private Tween _musicFader;
        private Tween _shieldFader;

        public ReactiveProperty<float> SoundVolume;
        public ReactiveProperty<float> MusicVolume;

        public void Setup(Vector3 position) {
            // A Setup call on a second instance destroys that instance and leaves the existing one
            // in place.
            if (Instance != null) {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            DontDestroyOnLoad(gameObject);

            ShieldPlayer.clip = GetClip(ClipIdentifier.ShieldLoop);

            SoundVolume = new ReactiveProperty<float>(PlayerPrefs.GetFloat(GameConstants.SoundVolumeKey, 1));
            MusicVolume = new ReactiveProperty<float>(PlayerPrefs.GetFloat(GameConstants.MusicVolumeKey, 1));

            // A ReactiveProperty subscription fires at once with the loaded value. Later changes
            // complete any running fade before setting the volume, so the fade cannot overwrite
            // it.
            SoundVolume.Subscribe(value => {
                _shieldFader?.Kill(true);
                ShieldPlayer.volume = value;
            }).AddTo(Disposer);

            MusicVolume.Subscribe(value => {
                _musicFader?.Kill(true);
                MusicPlayer.volume = value;
            }).AddTo(Disposer);

            transform.position = position;
        }

        public void PlaySound(ClipIdentifier id) {
            var clip = GetClip(id);
            PlaySound(clip);
        }

        public void PlaySound(AudioClip clip) {
            // PlayClipAtPoint plays through a temporary source at this object's position, using
            // the current sound volume.
            AudioSource.PlayClipAtPoint(clip, transform.position, SoundVolume.Value);
        }

        public void PlayMusic(ClipIdentifier id, float fadeTime = 1f) {
            PlayMusic(GetClip(id), fadeTime);
        }

        /// <summary>
        /// Restarts the clip from the beginning at volume 0 and fades up to the music volume over
        /// fadeTime.
        /// </summary>
        public void PlayMusic(AudioClip clip, float fadeTime = 1f) {
            MusicPlayer.clip = clip;
            MusicPlayer.time = 0;
            _musicFader?.Kill(false);
            MusicPlayer.volume = 0;
            _musicFader = MusicPlayer.DOFade(MusicVolume.Value, fadeTime);
            MusicPlayer.Play();
        }

        public void PauseMusic(bool fadeOut = false, float fadeTime = 1f) {
            if (MusicPlayer != null && MusicPlayer.isPlaying) {
                if (fadeOut) {
                    _musicFader?.Kill(false);
                    // Pause is held back until the fade-out finishes.
                    _musicFader = MusicPlayer.DOFade(0f, fadeTime).OnComplete(MusicPlayer.Pause);
                }
                else {
                    MusicPlayer.Pause();
                }
            }
        }

        public void PlayGameOverMusicEffect() {
            // Slows pitch to 0 over one second, then pauses, restores normal pitch and plays the
            // game-over sound.
            MusicPlayer.DOPitch(0, 1f).OnComplete(() => {
                MusicPlayer.Pause();
                MusicPlayer.pitch = 1f;
                PlaySound(ClipIdentifier.GameOver);
            });
        }

        public void ResumeMusic(bool fadeIn = false, float fadeTime = 1f) {
            if (MusicPlayer != null && !MusicPlayer.isPlaying) {
                if (fadeIn) {
                    _musicFader?.Kill(false);
                    MusicPlayer.volume = 0;
                    _musicFader = MusicPlayer.DOFade(MusicVolume.Value, fadeTime);
                    MusicPlayer.UnPause();
                }
                else {
                    MusicPlayer.volume = MusicVolume.Value;
                    MusicPlayer.UnPause();
                }
            }
        }

        public void StartShield() {
            // Killing a pending fade-out without completing it skips its Stop callback, so a
            // restarted loop is not cut off.
            _shieldFader?.Kill(false);
            ShieldPlayer.volume = SoundVolume.Value;
            ShieldPlayer.Play();
        }

        public void StopShield() {
            _shieldFader?.Kill(false);
            _shieldFader = ShieldPlayer.DOFade(0, 0.3f).OnComplete(ShieldPlayer.Stop);
        }

        private AudioClip GetClip(ClipIdentifier id) {
            // Returns the first clip with a matching id, or null after logging a warning when none
            // matches.
            var clip = Config.SoundClips.Find(element => element.Id.Equals(id))?.Clip;
            if (clip == null) {
                Log.Warning("Sound clip with identifier : " + id + " not found.", DebugLogType.General);
            }

            return clip;
        }
    }
}
