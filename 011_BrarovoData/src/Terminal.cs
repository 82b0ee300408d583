using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Device agent that is known by its network addresses.
	/// </summary>
	[RootEntity]
	[DataClass("Agent")]
	public class Agent : LocalizableNamePersistedEntity
	{
		/// <summary>
		/// Exposed as ICollection and created as a List, so duplicate addresses are not rejected.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly System.Collections.Generic.ICollection<string> addresses =
			new System.Collections.Generic.List<string>();

		public System.Collections.Generic.ICollection<string> Addresses
		{
			get { return addresses; }
		}

		protected Agent()
		{
		}

		public Agent(Guid id, LocalizableValue name) : base(id, name)
		{
		}
	}
}
