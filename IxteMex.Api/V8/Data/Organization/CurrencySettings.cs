/*
 * Bundles how a currency is shown and rounded: a NumberFormatInfo, a minimum denomination, whether
 * and how many fractional digits to show, and several names and a code. GetObjectData writes all
 * nine values, and the private constructor reads them back under the same string keys. Lookup is
 * by name, so the order of the calls is free, but every key must be present in the stored data.
 */
extern alias IxteMexApiV8;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V8.Data.Organization
{
    [Serializable]
    internal sealed class CurrencySettings : ICurrencySettings, ISerializable
    {
        public CurrencySettings()
        {
        }

        /// <summary>
        /// Stored as a whole NumberFormatInfo object, so its separators and symbols travel with it.
        /// A null value is written and read back as null.
        /// </summary>
        public NumberFormatInfo FormatInfo { get; set; }

        /// <summary>
        /// A decimal keeps its base-ten value and scale through serialization, so a denomination of
        /// 0.01 returns as exactly 0.01.
        /// </summary>
        public decimal MinimumDenomination { get; set; }

        public bool ShowFractionalPart { get; set; }

        /// <summary>
        /// Not tied to ShowFractionalPart here: both are stored as given, so, for example, false
        /// together with a length of 2 is kept unchanged.
        /// </summary>
        public int FractionalPartLength { get; set; }

        public string IsoName { get; set; }

        public string ShortNameForGui { get; set; }

        public string ShortName { get; set; }

        public string CentName { get; set; }

        public string Code { get; set; }

        #region Serialize/deserialize

        /// <summary>
        /// GetValue throws SerializationException if any of the nine keys is missing, so a stream
        /// that lacks one of them cannot be read by this constructor.
        /// </summary>
        private CurrencySettings(SerializationInfo info, StreamingContext context)
        {
            FormatInfo = (NumberFormatInfo) info.GetValue("FormatInfo", typeof (NumberFormatInfo));
            MinimumDenomination = (decimal) info.GetValue("MinimumDenomination", typeof (decimal));
            ShowFractionalPart = (bool) info.GetValue("ShowFractionalPart", typeof (bool));
            FractionalPartLength = (int) info.GetValue("FractionalPartLength", typeof (int));
            IsoName = (string) info.GetValue("IsoName", typeof (string));
            ShortNameForGui = (string) info.GetValue("ShortNameForGui", typeof (string));
            ShortName = (string) info.GetValue("ShortName", typeof (string));
            CentName = (string) info.GetValue("CentName", typeof (string));
            Code = (string)info.GetValue("Code", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FormatInfo", FormatInfo);
            info.AddValue("MinimumDenomination", MinimumDenomination);
            info.AddValue("ShowFractionalPart", ShowFractionalPart);
            info.AddValue("FractionalPartLength", FractionalPartLength);
            info.AddValue("IsoName", IsoName);
            info.AddValue("ShortNameForGui", ShortNameForGui);
            info.AddValue("ShortName", ShortName);
            info.AddValue("CentName", CentName);
            // Every key written here needs a matching GetValue in the private constructor; one
            // without the other breaks the round trip.
            info.AddValue("Code", Code);
        }

        #endregion


    }
}
