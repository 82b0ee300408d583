/*
 * Holds currency display settings (a NumberFormatInfo, a minimum denomination, and whether to show
 * the fractional part) and round-trips them through runtime serialization by key.
 */
extern alias IxteMexApiV7;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Exceptions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Organization
{
	[Serializable]
	internal sealed class CurrencySettings : ICurrencySettings, ISerializable
	{
		public CurrencySettings()
		{
		}

		/// <summary>
		/// NumberFormatInfo is itself serializable, so the whole format object, including its
		/// symbols and separators, is stored and rebuilt as a new instance on load.
		/// </summary>
		[NotNull]
		public NumberFormatInfo FormatInfo { get; set; }

		[UsedImplicitly]
		public decimal MinimumDenomination { get; set; }

		[UsedImplicitly]
		public bool ShowFractionalPart { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("FormatInfo", FormatInfo);
			info.AddValue("MinimumDenomination", MinimumDenomination);
			info.AddValue("ShowFractionalPart", ShowFractionalPart);
		}

		private CurrencySettings(SerializationInfo info, StreamingContext context)
		{
			FormatInfo = (NumberFormatInfo) info.GetValue("FormatInfo", typeof(NumberFormatInfo));
			// The boxed decimal is unboxed straight back, so no floating-point conversion can
			// round it.
			MinimumDenomination = (decimal) info.GetValue("MinimumDenomination", typeof(decimal));
			ShowFractionalPart = (bool) info.GetValue("ShowFractionalPart", typeof(bool));
		}
	}
}
