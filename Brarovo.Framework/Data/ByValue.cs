namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Wraps an entity so that it is serialized with all its fields, not as a reference by id.
    /// </summary>
    [DataClass("ByValue")]
    public sealed class ByValue<T>
    {
        private readonly T value;

        /// <summary>For the deserializer only.</summary>
        private ByValue()
        {
        }

        public ByValue(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get { return value; }
        }
    }
}
