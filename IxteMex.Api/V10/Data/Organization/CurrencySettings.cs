/*
 * Carries a currency's display and rounding data: a NumberFormatInfo, the smallest denomination,
 * fractional-part options, and several names and codes. It serializes this by hand. GetObjectData
 * writes each property under a key equal to its name. The private constructor, which runtime
 * serialization calls for ISerializable types, reads each key back with a cast to the property's
 * type.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10.Data.Organization
{
    [Serializable]
	sealed class CurrencySettings : ICurrencySettings, ISerializable
	{
		public CurrencySettings()
		{
		}

		public NumberFormatInfo FormatInfo { get; set; }
		public decimal MinimumDenomination { get; set; }
		public bool ShowFractionalPart { get; set; }
		public int FractionalPartLength { get; set; }
		public string IsoName { get; set; }
		public string ShortNameForGui { get; set; }
		public string ShortName { get; set; }
		public string CentName { get; set; }
		public string Code { get; set; }

		#region Serialization

		/// <summary>
		/// The LinkDemand limits direct callers to code holding the serialization-formatter
		/// permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

		    info.AddValue("FormatInfo", FormatInfo);
		    info.AddValue("MinimumDenomination", MinimumDenomination);
		    info.AddValue("ShowFractionalPart", ShowFractionalPart);
		    info.AddValue("FractionalPartLength", FractionalPartLength);
		    info.AddValue("IsoName", IsoName);
		    info.AddValue("ShortNameForGui", ShortNameForGui);
		    info.AddValue("ShortName", ShortName);
		    info.AddValue("CentName", CentName);
		    info.AddValue("Code", Code);
		}

		/// <summary>
		/// Each read is by key, so order does not matter, but a key absent from the stream makes
		/// GetValue throw SerializationException. A new property therefore needs both a matching
		/// AddValue line and a matching GetValue line.
		/// </summary>
		private CurrencySettings(SerializationInfo info, StreamingContext context)
		{
		    FormatInfo = (NumberFormatInfo)info.GetValue("FormatInfo", typeof(NumberFormatInfo));
		    MinimumDenomination = (decimal)info.GetValue("MinimumDenomination", typeof(decimal));
		    ShowFractionalPart = (bool)info.GetValue("ShowFractionalPart", typeof(bool));
		    FractionalPartLength = (int)info.GetValue("FractionalPartLength", typeof(int));
		    IsoName = (string)info.GetValue("IsoName", typeof(string));
		    ShortNameForGui = (string)info.GetValue("ShortNameForGui", typeof(string));
		    ShortName = (string)info.GetValue("ShortName", typeof(string));
		    CentName = (string)info.GetValue("CentName", typeof(string));
		    Code = (string)info.GetValue("Code", typeof(string));
		}

		#endregion
	}
}
