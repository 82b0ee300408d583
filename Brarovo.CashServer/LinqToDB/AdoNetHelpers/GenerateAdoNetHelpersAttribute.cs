using System;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	/// <summary>
	/// Generates SqlCe methods in partial class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class GenerateAdoNetHelpersAttribute : Attribute
	{
		/// <summary>
		/// Generate code with builder method. 
		/// </summary>
		public bool UseBuilder { get; set; }

        /// <summary>
        /// Sets Entity Type which will be created by this class if it immutable.
        /// </summary>
        public Type UseImmutableType { get; set; }
    }
}
