/*
 * Groups the display and rounding settings of a currency: number formatting, the smallest
 * denomination, whether fractional digits show and how many, and several name strings. It is
 * serialized field by field: GetObjectData writes nine values under keys matching the property
 * names, and the private constructor reads the same nine keys back. A key added or renamed on one
 * side must be mirrored on the other.
 */
extern alias IxteMexApiV10;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview2.Data.Organization
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class CurrencySettings : ICurrencySettings, ISerializable
	{
		#region Public properties
		
		/// <summary>
		/// Serialized as a whole NumberFormatInfo object, so separators and symbols are restored
		/// together with the other settings.
		/// </summary>
		public NumberFormatInfo FormatInfo { get; set; }

		public decimal MinimumDenomination { get; set; }

		public bool ShowFractionalPart { get; set; }

		public int FractionalPartLength { get; set; }

		public string IsoName { get; set; }
		
		public string ShortNameForGui { get; set; }
		
		public string ShortName { get; set; }
		
		public string CentName { get; set; }
		
		public string Code { get; set; }
		
		#endregion

		#region Constructors

		public CurrencySettings() 
		{
		}

		#endregion

		#region ISerializable implementation

		/// <summary>
		/// The link demand requires the immediate caller to hold the serialization formatter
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

		private CurrencySettings(SerializationInfo info, StreamingContext context)
		{
			FormatInfo = (NumberFormatInfo)info.GetValue("FormatInfo", typeof(NumberFormatInfo));
			// The casts to decimal, bool and int unbox, so a null stored under one of these keys
			// would throw rather than yield zero or false.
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
