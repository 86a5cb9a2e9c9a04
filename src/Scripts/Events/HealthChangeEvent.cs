/*
 * Holds a health change amount fixed at construction.
 */
namespace Events {
    public class HealthChangeEvent {
        public HealthChangeEvent(int amount) {
            Amount = amount;
        }
        
        public int Amount { get; private set; }
    }    
}
