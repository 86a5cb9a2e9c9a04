/*
 * Ends the game with an optional lose text; HealthSystem sends "You lose!".
 */
namespace Events {
    public class GameOverEvent {
        public GameOverEvent(string loseCondition = "") {
            LoseCondition = loseCondition;
        }
        
        public string LoseCondition { get; private set; }
    }    
}
