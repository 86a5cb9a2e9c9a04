/*
 * An empty signal that makes ComboSystem refill its combo.
 */
using UnityEngine;

namespace Events {
    public class ComboResetEvent {
        
    }   
}
