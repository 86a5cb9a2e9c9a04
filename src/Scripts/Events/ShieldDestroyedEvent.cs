/*
 * An empty signal that frees one DrawLimitSystem bar.
 */
namespace Events {
    public class ShieldDestroyedEvent
    {
        public ShieldDestroyedEvent()
        {
            
        }
    }
}
