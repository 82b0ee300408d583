namespace Brarovo.Framework.Common
{
    /// <summary>The one empty array of <typeparamref name="T"/>, shared (an empty result allocates nothing).</summary>
    public static class EmptyArray<T>
    {
        public static readonly T[] Instance = new T[0];
    }
}
