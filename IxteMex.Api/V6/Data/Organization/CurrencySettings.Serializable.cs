/*
 * Holds currency display settings behind ICurrencySettings: number-format rules, a minimum
 * denomination and a fractional-part flag. GetObjectData writes these under string keys, and the
 * private constructor reads them back from the same keys.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
	internal sealed class CurrencySettings : ICurrencySettings, ISerializable 
	{
		public CurrencySettings()
		{
		}

		/// <summary>
		/// FormatInfo is a NumberFormatInfo object and is serialized whole along with this object.
		/// </summary>
		public NumberFormatInfo FormatInfo { get; set; }

		public decimal MinimumDenomination { get; set; }

		public bool ShowFractionalPart { get; set; }

		private CurrencySettings(SerializationInfo info, StreamingContext context)
		{
			FormatInfo = (NumberFormatInfo)info.GetValue("FormatInfo", typeof(NumberFormatInfo));
		    // MinimumDenomination keeps full decimal precision on both sides. No check is made, so
		    // zero or a negative value round-trips unchanged.
		    MinimumDenomination = (decimal)info.GetValue("MinimumDenomination", typeof(decimal));
		    ShowFractionalPart = (bool) info.GetValue("ShowFractionalPart", typeof (bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("FormatInfo", FormatInfo);
			info.AddValue("MinimumDenomination", MinimumDenomination);
		    info.AddValue("ShowFractionalPart", ShowFractionalPart);
		}
	}
}
