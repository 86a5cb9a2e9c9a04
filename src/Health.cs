/*
 * While Active, any 2D collision with an object tagged Orb publishes a HealthChangeEvent of -1,
 * which HealthSystem applies as one point of damage.
 */
using Events;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Game {
    public class Health : ImprovedMono {
        public bool Active;
        
        private void OnCollisionEnter2D(Collision2D other) {
            if (!Active) {
                return;
            }
            
            if (!other.gameObject.tag.Equals("Orb")) {
                return;
            }

            this.Publish(new HealthChangeEvent(-1));
        }
    }    
}
