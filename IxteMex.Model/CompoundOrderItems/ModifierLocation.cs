namespace IxteMex.Model.CompoundOrderItems
{
    /// <summary>
    /// Where a modifier of a compound (split) dish sits: on the whole dish or on one of its two
    /// components.
    /// </summary>
    public enum ModifierLocation
    {
        /// <summary>The whole dish: its common modifiers (the default).</summary>
        Common,

        /// <summary>The primary component.</summary>
        Primary,

        /// <summary>The secondary component.</summary>
        Secondary,

        /// <summary>The whole dish, as the modifier group models name it.</summary>
        All = Common,
    }
}
