/*
 * Resolves the kitchen section and extra sections a cooking place type prints to, choosing between
 * the local terminal's section and the table's section and throwing a localized error when nothing
 * is configured.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class CookingPlaceTypeExtensions
	{
		/// <summary>
		/// Returns the <see cref="IRestaurantSection"/> object containing the printer
		/// according to the printer type.
		/// </summary>
		public static (IRestaurantSection Section, IReadOnlyList<IRestaurantSection> AdditionalSections) GetCookingPlace (this ICookingPlaceType cookingPlaceType, IRestaurantSection restaurantSectionByTable, IProduct product)
		{
			var localSection = ServiceFactory.Instance.LocalDevices.GetSectionForLocalTerminal ();
			// The terminal's own section is used only when it is configured as the cooking place
			// source; with no local section or any other source, the section of the table is used.
			var workshopSection = localSection?.CookingPlaceSource == CookingPlaceSource.SECTION_TERMINAL
				? localSection
				: restaurantSectionByTable;
			
			// A null section or a missing setting for this type and product both leave
			// printerSettings null and end in the exception below.
			var printerSettings = workshopSection?.GetCookingPlaceByTypeAndProduct(cookingPlaceType, product);
			if (printerSettings != null)
				return (printerSettings.CookingPlace, printerSettings.AdditionalCookingPlaces);
			throw new CookingPlaceTypeNotConfiguredException (string.Format (CommonUILocalResources.CookingPlaceErrorFormat, cookingPlaceType.Name));
		}
	}
}
