namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Two values of any class, as the head office's untyped pair.
    /// </summary>
    [DataClass("Pair")]
    public sealed class Pair
    {
        private readonly object first;
        private readonly object second;

        /// <summary>For the deserializer only.</summary>
        private Pair()
        {
        }

        public Pair(object first, object second)
        {
            this.first = first;
            this.second = second;
        }

        public object First
        {
            get { return first; }
        }

        public object Second
        {
            get { return second; }
        }
    }
}
