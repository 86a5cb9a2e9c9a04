/*
 * Settings panel shared by the menu and game scenes. On awake it checks whether the active scene
 * is Menu. There the main button resets saved data after a confirm step; elsewhere it returns to
 * the menu. Sound and music toggles flip the SoundSystem reactive volumes, and subscriptions save
 * each new volume to PlayerPrefs and swap the on/off icons. Opening or closing publishes a
 * GamePauseEvent with the new visibility.
 */
using System;
using Events;
using Game;
using Game.MissionTrackerSystem;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Utils.Cameras;
using Button = UnityEngine.UI.Button;

namespace Menu
{
    public class SettingsPanel : ImprovedMono
    {
        public Canvas Canvas;

        [Space]
        public Button OpenCloseButton;
        public Button CloseButton;
        public Button MenuButton;
        public Button ConfirmationButton;
        
        [Space]
        public TextMeshProUGUI MenuText;

        [Space]
        public GameObject PanelRoot;

        [Space]
        public Button SoundToggle;
        public Button MusicToggle;
        
        [Space]
        public Image SoundIcon;
        public Image MusicIcon;

        [Space]
        public Sprite AudioOn;
        [Space]
        public Sprite AudioOff;

        private bool _panelVisible;

        /// <summary>
        /// Set by the first reset click. The next click on reset or confirmation deletes data, and
        /// closing the panel clears the flag.
        /// </summary>
        private bool _aboutToDeleteData;

        protected override void OnAwake()
        {
            var isMenuActiveScene = SceneManager.GetActiveScene().name.Equals("Menu");
            
            this.Setup(isMenuActiveScene);
        }

        public void Setup(bool isMenu = true)
        {
            this.OpenCloseButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.TogglePanelVisible();
            }).AddTo(this.Disposer);
            
            // Closing also hides the confirmation button and clears the flag, so a pending reset
            // never carries over to the next opening.
            this.CloseButton.OnClickAsObservable().Subscribe(_ =>
            {
                if (!this._panelVisible) return;
                this.TogglePanelVisible();
                this.ConfirmationButton.gameObject.SetActive(false);
                this._aboutToDeleteData = false;
            }).AddTo(this.Disposer);
            
            if (isMenu)
            {
                this.MenuText.text = "Reset saved data";
                
                // Two-step reset: the first click only arms it and shows ConfirmationButton. A
                // second click on either button deletes the data.
                this.MenuButton.OnClickAsObservable().Subscribe(_ =>
                {
                    if (this._aboutToDeleteData)
                    {
                        this.DeleteData();
                    }
                    else
                    {
                        this._aboutToDeleteData = true;
                        this.ConfirmationButton.gameObject.SetActive(true);
                    }
                }).AddTo(this.Disposer);
                
                this.ConfirmationButton.OnClickAsObservable().Subscribe(_ =>
                {
                    this.DeleteData();
                }).AddTo(this.Disposer);
            }
            else
            {
                this.MenuText.text = "Back to menu";
                
                this.MenuButton.OnClickAsObservable().Subscribe(_ =>
                {
                    SceneHelper.LoadScene("Menu");
                }).AddTo(this.Disposer);
            }

            // The panel starts hidden, which publishes GamePauseEvent(false).
            this.SetPanelVisible(false);

            this.SetupVolumeControls();
        }

        private void SetupVolumeControls()
        {
            this.SoundToggle.OnClickAsObservable().Subscribe(_ =>
            {
                this.ToggleSound();
            }).AddTo(this.Disposer);
                
            this.MusicToggle.OnClickAsObservable().Subscribe(_ =>
            {
                this.ToggleMusic();
            }).AddTo(this.Disposer);
            
            // Icons start from the current volumes, and any value above 0 counts as on.
            this.SoundIcon.sprite = SoundSystem.Instance.SoundVolume.Value > 0 ? this.AudioOn : this.AudioOff;
            this.MusicIcon.sprite = SoundSystem.Instance.MusicVolume.Value > 0 ? this.AudioOn : this.AudioOff;
            
            // A UniRx ReactiveProperty sends its current value on subscribe, so this also writes
            // the present volume to PlayerPrefs at setup. Later changes are saved and shown in the
            // icon.
            SoundSystem.Instance.SoundVolume.Subscribe(value =>
            {
                PlayerPrefs.SetFloat(GameConstants.SoundVolumeKey, value);
                
                this.SoundIcon.sprite = SoundSystem.Instance.SoundVolume.Value > 0 ? this.AudioOn : this.AudioOff;
            }).AddTo(this.Disposer);
        
            SoundSystem.Instance.MusicVolume.Subscribe(value =>
            {
                PlayerPrefs.SetFloat(GameConstants.MusicVolumeKey, value);
                
                this.MusicIcon.sprite = SoundSystem.Instance.MusicVolume.Value > 0 ? this.AudioOn : this.AudioOff;
            }).AddTo(this.Disposer);
        }

        private void DeleteData()
        {
            this._aboutToDeleteData = false;
            this.ConfirmationButton.gameObject.SetActive(false);
            
            this.SetPanelVisible(false);
            
            // All PlayerPrefs and the saved mission progress are cleared before the defaults are
            // read below.
            PlayerPrefs.DeleteAll();
            SaveData.Delete("MissionProgress");
            
            // After DeleteAll these reads return the defaults, 1 and MaxMusicVolume. ForceNotify
            // makes subscribers fire even when the value is unchanged, so the defaults are written
            // back to PlayerPrefs and the icons refresh.
            SoundSystem.Instance.SoundVolume.SetValueAndForceNotify(PlayerPrefs.GetFloat(GameConstants.SoundVolumeKey, 1));
            SoundSystem.Instance.MusicVolume.SetValueAndForceNotify(PlayerPrefs.GetFloat(GameConstants.MusicVolumeKey, GameConstants.MaxMusicVolume));

            // The tracker is set up again after its save is gone, then the scene at build index 0
            // is loaded.
            MissionTrackerSystem.Instance.Setup();
            
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Stores the opposite state and then toggles, so the requested state is reached and the
        /// pause event is published.
        /// </summary>
        private void SetPanelVisible(bool visible)
        {
            this._panelVisible = !visible;
            this.TogglePanelVisible();
        }

        private void TogglePanelVisible()
        {
            this._panelVisible = !this._panelVisible;
            this.PanelRoot.SetActive(this._panelVisible);
            this.CloseButton.gameObject.SetActive(this._panelVisible);
            
            this.Publish(new GamePauseEvent(this._panelVisible));
        }

        private void ToggleSound()
        {
            // A positive volume switches to 0, and 0 switches to 1. Music uses MaxMusicVolume
            // instead, and ForceNotify makes the subscribers above run every time.
            SoundSystem.Instance.SoundVolume.SetValueAndForceNotify(SoundSystem.Instance.SoundVolume.Value > 0 ? 0 : 1);
        }
        
        private void ToggleMusic()
        {
            SoundSystem.Instance.MusicVolume.SetValueAndForceNotify(SoundSystem.Instance.MusicVolume.Value > 0 ? 0 : GameConstants.MaxMusicVolume);
        }
    }
}
