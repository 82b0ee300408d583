using System;

namespace Brarovo.Common
{
    /// <summary>
    /// Argument checks at the start of a method.
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// Throws ArgumentNullException naming the argument when it is null.
        /// </summary>
        public static void Arg(object arg, string argName)
        {
            if (arg == null)
                throw new ArgumentNullException(argName);
        }
    }
}
