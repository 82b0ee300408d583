namespace IxteMex.Model
{
    /// <summary>
    /// A model with the rank it is sorted by (the dish's offers of simple and group modifiers are
    /// merged on one rank scale).
    /// </summary>
    internal sealed class AHolder<TModel, TRank>
    {
        public AHolder(TModel model, TRank rank)
        {
            Model = model;
            Rank = rank;
        }

        public TModel Model { get; }

        public TRank Rank { get; }
    }
}
