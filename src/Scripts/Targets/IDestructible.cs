namespace Game.Targets
{
    /// <summary>
    /// Represents a destructible game object
    /// </summary>
    public interface IDestructible
    {
        /// <summary>
        /// Settable, so callers can change health without going through TakeDamage.
        /// </summary>
        int Health { get; set; }
        
        void TakeDamage(int amount);
        void Destroy();
    }
}
