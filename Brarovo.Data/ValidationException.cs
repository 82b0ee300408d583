using System;

namespace Brarovo.Data
{
    /// <summary>
    /// A supplier price list failed validation; named in the price-list service's result whitelist.
    /// </summary>
    public class ValidationException : Exception
    {
    }
}
