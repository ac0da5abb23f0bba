namespace Branevia.Hittable
{
    /// <summary>
    /// Describes information about an incoming attack. It is view-agnostic, in other words;
    /// the same AttackData can be used to describe an attack against a character and for an attack against a boss.
    /// </summary>
    public struct AttackData
    {
        /// <summary>
        /// Damage that the hit inflicts.
        /// </summary>
        public float Damage;
    }
}
