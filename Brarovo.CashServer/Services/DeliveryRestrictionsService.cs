/*
 * Works out which delivery zone address bindings apply to the current terminal or department and
 * matches a street and house against them. The restrictions singleton comes from the server
 * entities, and address lookups are only allowed for manually defined zones. When no restriction
 * items exist, every zone is available; otherwise only the zones named by the matching manual
 * restrictions are. A street and house then match a binding when the street ids are equal and the
 * house falls within the binding's houses range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.ServerFrontEntityDataAccess;
using Brarovo.Common;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Framework.Common;
using Brarovo.Data;
using IDeliveryRestrictions = Brarovo.CashServer.Services.Data.IDeliveryRestrictions;
using DeliveryZoneAddressBinding = Brarovo.CashServer.Data.Entities.CashServerEntities.DeliveryZoneAddressBinding;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис ограничений доставки на заказы.
	/// </summary>
	internal sealed class DeliveryRestrictionsService : ServiceBase, IDeliveryRestrictionsService
	{
		private readonly IEntitiesManager entitiesManager;
		private readonly IDeliveryTerminalsService deliveryTerminalsService;
		private readonly IConfigService configService;

		public DeliveryRestrictionsService(
			IEntitiesManager entitiesManager,
			IDeliveryTerminalsService deliveryTerminalsService,
			IConfigService configService,
			IServiceProvider serviceProvider)
			: base(serviceProvider, null)
		{
			this.entitiesManager = entitiesManager;
			this.deliveryTerminalsService = deliveryTerminalsService;
			this.configService = configService;
		}

		public IDeliveryRestrictions TryGetDeliveryRestrictions()
		{
			// May return null; callers must check the result before passing it to the methods
			// below.
			return entitiesManager.ServerEntities.TryGetSingleton<IDeliveryRestrictions>();
		}

		public IEnumerable<DeliveryZoneAddressBinding> GetAvailableAddressBindings(IDeliveryRestrictions deliveryRestrictions)
		{
			if (deliveryRestrictions == null)
				throw new ArgumentNullException("deliveryRestrictions");

			if (deliveryRestrictions.ZonesMode != DeliveryRestrictionsMode.MANUALLY_DEFINED)
				throw new InvalidOperationException(
					string.Format("Can get available address bindings only if ZonesMode={0}", DeliveryRestrictionsMode.MANUALLY_DEFINED));

			// The names are materialized with ToArray so that the zone filter below does not
			// re-run the restriction query for each zone.
			var availableZoneNames =
				deliveryRestrictions.Restrictions.IsEmpty()
					? deliveryRestrictions.DeliveryZones.Select(z => z.Name).ToArray()
					: GetAvailableManualRestrictions(deliveryRestrictions).Select(r => r.Zone).ToArray();

			// Addresses of the available zones are flattened into one sequence, and only entries
			// of the DeliveryZoneAddressBinding type are kept. The result is lazy and is evaluated
			// only when it is enumerated.
			return deliveryRestrictions.DeliveryZones
				.Where(z => z.Name.In(availableZoneNames))
				.SelectMany(z => z.Addresses)
				.OfType<DeliveryZoneAddressBinding>();
		}

		public DeliveryZoneAddressBinding TryToFindZoneAddressBindingByAddress(
			IDeliveryRestrictions deliveryRestrictions,
			IStreet street,
			string house,
			string index)
		{
			if (deliveryRestrictions == null)
				throw new ArgumentNullException("deliveryRestrictions");

			if (street == null)
				throw new ArgumentNullException("street");

			// Among bindings for the street whose range includes the house, those whose Index
			// equals the given index sort first. Because the sort is descending on a bool, true
			// comes before false. For example, with B1 (other Index) and B2 (equal Index), B2 is
			// returned; with no equal Index, the first matching binding in the original order is
			// returned, and null if none match.
			var bindingsForStreet =
				from binding in GetAvailableAddressBindings(deliveryRestrictions)
				where
					(binding.StreetId == street.Id) &&
					IsValidAddressForZoneBinding(deliveryRestrictions, street, house, binding)
				orderby binding.Index == index descending
				select binding;

			return bindingsForStreet.FirstOrDefault();
		}

		public bool IsValidAddressForZoneBinding(IDeliveryRestrictions deliveryRestrictions, IStreet street, string house, DeliveryZoneAddressBinding binding)
		{
			// Neither street nor binding is checked for null here, so a null argument raises
			// NullReferenceException.
			if (binding.StreetId != street.Id)
				return false;

			return HousesRangeIncludes(binding.Houses, house);
		}

		/// <summary>
		/// Возвращает доступные ручные ограничения для
		/// текущих настроек (отдел с учетом того, доставка или самовывоз)
		/// </summary>
		private IEnumerable<IDeliveryRestrictionItem> GetAvailableManualRestrictions(IDeliveryRestrictions deliveryRestrictions)
		{
			if (deliveryRestrictions == null)
				throw new ArgumentNullException("deliveryRestrictions");

			// With a delivery terminal configured, restrictions that have no terminal apply to
			// every terminal and are kept along with those for this terminal. Without a terminal,
			// the filter uses the restaurant department instead.
			if (deliveryTerminalsService.DeliveryTerminalId != null)
			{
				return
					from r in deliveryRestrictions.Restrictions
					where r.DeliveryTerminalId == null || r.DeliveryTerminalId == deliveryTerminalsService.DeliveryTerminalId
					select r;
			}

			return
				from r in deliveryRestrictions.Restrictions
				where r.DepartmentId == configService.RestarauntDepartment.Id
				select r;
		}

		private static bool HousesRangeIncludes(IHousesRange range, string houseNumber)
		{
			// The range is unpacked into its parts, and the inclusion rule itself is applied by
			// the shared common service.
			return CommonDeliveryRestrictionService.HousesRangeIncludes(range.Type, range.SpecificNumbers, range.IsUnlimitedRange, range.StartingNumber, range.MaxNumber, houseNumber);
		}
	}
}
