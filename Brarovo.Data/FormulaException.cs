using System;

namespace Brarovo.Data
{
    /// <summary>
    /// A store service call failed evaluating a cost formula; named in the store service's result whitelist.
    /// </summary>
    public class FormulaException : Exception
    {
    }
}
