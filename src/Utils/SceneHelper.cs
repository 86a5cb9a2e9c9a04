/*
 * Loads a scene by name after publishing SceneSwitchEvent, so ImprovedMono components dispose
 * their subscriptions first.
 */
using Events;
using UnityEngine.SceneManagement;

namespace Utils
{
    public static class SceneHelper
    {
        public static void LoadScene(string name)
        {
            EventBus.Publish(new SceneSwitchEvent());
            SceneManager.LoadScene(name);
        }
    }
}
