/*
 * An empty signal that uses up one DrawLimitSystem bar.
 */
namespace Events {
    public class ShieldDrawnEvent
    {
        public ShieldDrawnEvent()
        {
            
        }
    }
}
