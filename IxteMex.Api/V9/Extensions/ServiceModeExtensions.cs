/*
 * Maps a cash server routine to the API service mode; only Delivery and Takeaway have a
 * counterpart, and any other routine throws InvalidEnumArgumentException carrying its numeric
 * value.
 */
extern alias IxteMexApiV9;
using System.ComponentModel;
using Brarovo.CashServer.Services.Core;
using IxteMexApiV9::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V9.Extensions {
	internal static class ServiceModeExtensions {
		internal static ServiceMode ToApiServiceMode(this CashServerRoutine source) {
			switch (source) {
				case CashServerRoutine.Delivery:
					return ServiceMode.Delivery;
				case CashServerRoutine.Takeaway:
					return ServiceMode.Takeaway;
			}

			throw new InvalidEnumArgumentException(nameof(source), (int)source, typeof(CashServerRoutine));
		}
	}
}
