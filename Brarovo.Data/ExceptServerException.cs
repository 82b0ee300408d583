using System;

namespace Brarovo.Data
{
    /// <summary>
    /// A server-side error a store, street or price-list call may return; named in their result whitelists.
    /// </summary>
    public class ExceptServerException : Exception
    {
    }
}
