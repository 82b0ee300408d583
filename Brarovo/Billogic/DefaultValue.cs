namespace Brarovo.Billogic
{
    /// <summary>
    /// The value a generated entity gives a field of type T when nothing else sets it: default(T),
    /// so a nullable decimal field starts at 0 rather than null.
    /// </summary>
    public static class DefaultValue<T>
    {
        public static T Get()
        {
            return default(T);
        }
    }
}
