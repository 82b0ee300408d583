namespace Brarovo.Framework.Common
{
    /// <summary>Makes pairs and triplets with the types of their parts inferred (for <c>using static</c>).</summary>
    public static class Tuples
    {
        public static Pair<TFirst, TSecond> Pair<TFirst, TSecond>(TFirst first, TSecond second) => new Pair<TFirst, TSecond>(first, second);

        public static Triplet<TFirst, TSecond, TThird> Triplet<TFirst, TSecond, TThird>(TFirst first, TSecond second, TThird third) =>
            new Triplet<TFirst, TSecond, TThird>(first, second, third);
    }
}
