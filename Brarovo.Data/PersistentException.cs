using System;

namespace Brarovo.Data
{
    /// <summary>
    /// A street could not be saved; named in the street service's result whitelist.
    /// </summary>
    public class PersistentException : Exception
    {
    }
}
