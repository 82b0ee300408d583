/*
 * Holds how amounts in one currency are formatted and named, and serializes every property by
 * name: GetObjectData writes nine keys and the private constructor reads the same nine back. Reads
 * go by key, not by position, so their order need not match the writes. Every key that is read
 * must exist in the stream, or GetValue throws.
 */
extern alias IxteMexApiV9;
using System;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V9.Data.Organization
{
    [Serializable]
    internal sealed class CurrencySettings : ICurrencySettings, ISerializable
    {
        public CurrencySettings() {}

        /// <summary>
        /// NumberFormatInfo is itself serializable, so the whole format object is written as part
        /// of the same graph.
        /// </summary>
        public NumberFormatInfo FormatInfo {get;set;}

        public decimal MinimumDenomination {get;set;}

        public bool ShowFractionalPart {get;set;}

        public int FractionalPartLength {get;set;}

        public string IsoName {get;set;}

        public string ShortNameForGui {get;set;}

        public string ShortName { get; set; }

        public string CentName { get; set; }

        public string Code { get; set; }

        #region Serialization

        private CurrencySettings(SerializationInfo info, StreamingContext context) 
        {
            FormatInfo = (NumberFormatInfo) info.GetValue("FormatInfo", typeof (NumberFormatInfo));
            MinimumDenomination = (decimal)info.GetValue("MinimumDenomination", typeof(decimal));
            ShowFractionalPart = (bool) info.GetValue("ShowFractionalPart", typeof (bool));
            FractionalPartLength = (int) info.GetValue("FractionalPartLength", typeof (int));
            IsoName = (string) info.GetValue("IsoName", typeof (string));
            ShortNameForGui = (string) info.GetValue("ShortNameForGui", typeof (string));
            ShortName = (string)info.GetValue("ShortName", typeof(string));
            CentName = (string)info.GetValue("CentName", typeof(string));
            Code = (string)info.GetValue("Code", typeof(string));
        }

        /// <summary>
        /// LinkDemand requires the immediate caller to hold the SerializationFormatter permission
        /// under code access security.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info has nowhere to store values, so it is rejected before any write.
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
        #endregion
    }
}
