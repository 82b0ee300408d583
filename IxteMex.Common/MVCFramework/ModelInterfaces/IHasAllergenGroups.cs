/*
 * Pairs a method that returns allergen groups with a settable HasAllergenGroups flag that is
 * stored separately.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IHasAllergenGroups
	{
		IReadOnlyCollection<IAllergenGroup> GetAllergenGroups();
		bool HasAllergenGroups { get; set; }
	}
}
