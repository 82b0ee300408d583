using System;
using Brarovo.CashServer.Services.Data;
using Wrappers = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
	/// <summary>
	/// Copies only the name at construction; a null donation type throws.
	/// </summary>
	internal sealed class DonationType : Wrappers.IDonationType
	{
		internal DonationType(IDonationType donationType)
		{
			if(donationType == null)
				throw new ArgumentNullException("donationType");

			Name = donationType.Name;
		}

		public string Name { get; }
	}
}
