/*
 * Builds a blacklist key for a delivery address from either a stored Address or an IAddressModel,
 * reducing both to the same six fields: street, house, building, flat and two text lines. A nested
 * enum lists the blacklist event kinds.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
	internal sealed partial class DeliveryEditController : ControllerWithLocks, IDeliveryEditController, IDisposable
	{
		private sealed partial class BlackListAddress
		{
			public override int GetHashCode()
			{
				// Each field is folded in by multiplying the running hash by 397 and XOR-ing the
				// next field's hash; a null field contributes 0. Street is hashed through
				// EntityEqualityComparer.Default rather than its own GetHashCode.
				return ((((EntityEqualityComparer.Default.GetHashCode(street) * 397 ^ (house != null ? house.GetHashCode() : 0)) * 397 ^ (building != null ? building.GetHashCode() : 0)) * 397 ^ (flat != null ? flat.GetHashCode() : 0)) * 397 ^ (line1 != null ? line1.GetHashCode() : 0)) * 397 ^ (line2 != null ? line2.GetHashCode() : 0);
			}

			public BlackListAddress(Address address)
			{
				if (address == null)
				{
					throw new ArgumentNullException(nameof(address));
				}
				// A missing House is accepted only when Line1 holds text.
				if (string.IsNullOrEmpty(address.Line1) && address.House == null)
				{
					throw new ArgumentException("address.House cannot be null", nameof(address));
				}
				line1 = address.GetOrCalculateLine1();
				line2 = address.CalculateLine2();
				street = address.GetStreet();
				house = address.House;
				// Null building or flat becomes an empty string, so null and empty input give the
				// same stored value.
				building = (address.Building ?? string.Empty);
				flat = (address.Flat ?? string.Empty);
			}

			public BlackListAddress(IAddressModel addressModel)
			{
				if (addressModel == null)
				{
					throw new ArgumentNullException(nameof(addressModel));
				}
				// Street and House are both required unless Line1 is non-empty.
				if (string.IsNullOrEmpty(addressModel.Line1) && addressModel.Street == null)
				{
					throw new ArgumentException("addressModel.Street cannot be null", nameof(addressModel));
				}
				if (string.IsNullOrEmpty(addressModel.Line1) && addressModel.House.IsNullOrWhiteSpace())
				{
					throw new ArgumentException("addressModel.House cannot be null or empty or whitespace", nameof(addressModel));
				}
				line1 = addressModel.Line1;
				line2 = addressModel.Line2;
				street = addressModel.Street;
				// Model parts are trimmed, whereas the Address constructor copies House unchanged.
				house = addressModel.House.TrimSafe();
				building = (addressModel.Building.TrimSafe() ?? string.Empty);
				flat = (addressModel.Flat.TrimSafe() ?? string.Empty);
			}
		}

		private enum BlackListEventType
		{
			None,
			Added,
			Removed,
			ReasonChanged
		}
	}
}
