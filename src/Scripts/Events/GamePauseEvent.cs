/*
 * A pause flag; PlayerManager disables touch input while Paused is true.
 */
namespace Events {
    public class GamePauseEvent {
        public GamePauseEvent(bool paused) {
            Paused = paused;
        }
        
        public bool Paused { get; private set; }
    }    
}
