/*
 * Holds key strings, including the PlayerPrefs key for the tutorial flag, plus the version string
 * and shared tuning values.
 */
namespace Utils
{
    public static class GameConstants
    {
        public const string GameVersionKey = "GameVersion";
        public const string GameVersion = "0.01A";
        public const string SoundVolumeKey = "SoundVolume";
        public const string MusicVolumeKey = "MusicVolume";
        public const string TutorialSeenKey = "TutorialSeen";
        public const float MaxMusicVolume = 0.5f;
        public const float TargetScale = .2f;
        
        /// <summary>
        /// Unlike the constants above, this is a mutable static field that code can change at run
        /// time.
        /// </summary>
        public static int MaxShieldsDrawn = 3;
    }
}
