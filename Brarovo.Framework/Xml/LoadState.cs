namespace Brarovo.Framework.Xml
{
    /// <summary>
    /// The outcome of loading an object saved as XML.
    /// </summary>
    public enum LoadState
    {
        Success,

        /// <summary>There is no such file.</summary>
        Missing,

        /// <summary>The file was read but does not hold an object of the asked type.</summary>
        Corrupted,

        /// <summary>The file could not be read (or, for the safe loader, there is none).</summary>
        FileReadingFailure
    }
}
