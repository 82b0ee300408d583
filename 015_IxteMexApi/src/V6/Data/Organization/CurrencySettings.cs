/*
 * Holds currency display settings, a NumberFormatInfo, a minimum denomination and a
 * fractional-part flag, and round-trips them through ISerializable. The writer and the private
 * constructor share the same named keys.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class CurrencySettings : ICurrencySettings, ISerializable
    {
        public CurrencySettings()
        {
        }

        private CurrencySettings(SerializationInfo info, StreamingContext context)
        {
            // NumberFormatInfo is itself serializable, so the whole format object is written and
            // rebuilt as one value. A null FormatInfo is written as null and read back as null.
            FormatInfo = (NumberFormatInfo) info.GetValue("FormatInfo", (typeof(NumberFormatInfo)));
            MinimumDenomination = (decimal) info.GetValue("MinimumDenomination", (typeof(decimal)));
            ShowFractionalPart = (bool) info.GetValue("ShowFractionalPart", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FormatInfo", FormatInfo);
            info.AddValue("MinimumDenomination", MinimumDenomination);
            info.AddValue("ShowFractionalPart", ShowFractionalPart);
        }

        /// <summary>
        /// The parameterless constructor leaves this null until it is assigned.
        /// </summary>
        public NumberFormatInfo FormatInfo { get; set; }

        public decimal MinimumDenomination { get; set; }

        public bool ShowFractionalPart { get; set; }
    }
}
