using System;

namespace Brarovo.Data
{
    /// <summary>
    /// The caller lacks a permission the store service checks; named in its result whitelist.
    /// </summary>
    public class PermissionValidationException : Exception
    {
    }
}
