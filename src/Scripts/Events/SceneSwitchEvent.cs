/*
 * An event with no members; its type alone is the signal.
 */
namespace Events {
    public class SceneSwitchEvent  {
        
    }    
}
