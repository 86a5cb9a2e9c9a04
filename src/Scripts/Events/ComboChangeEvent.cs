/*
 * Holds a combo change amount fixed at construction.
 */
namespace Events {
    public class ComboChangeEvent {
        public ComboChangeEvent(int amount) {
            Amount = amount;
        }
        
        public int Amount { get; private set; }
    }    
}
