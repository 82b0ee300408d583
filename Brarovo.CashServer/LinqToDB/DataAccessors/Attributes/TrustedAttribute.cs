using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.Attributes
{
    /// <summary>
    /// Marks a generated data access method whose arguments come only from the cash server's own
    /// code, so the method does not check them again.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class TrustedAttribute : Attribute
    {
    }
}
