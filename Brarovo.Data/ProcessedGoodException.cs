using System;

namespace Brarovo.Data
{
    /// <summary>
    /// A product usage could not be traced through a processed document; named in the store service's result whitelist.
    /// </summary>
    public class ProcessedGoodException : Exception
    {
    }
}
