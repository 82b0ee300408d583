/*
 * Describes how a currency is formatted and named, and round-trips all nine values through custom
 * serialization. GetObjectData writes each property under a key equal to its name, and the private
 * constructor reads the same keys back. Entries are looked up by name, so their order does not
 * matter, but a renamed key on one side breaks reading.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview1.Data.Organization
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class CurrencySettings : ICurrencySettings
    {
        public CurrencySettings()
        {
        }

        /// <summary>
        /// The NumberFormatInfo object is stored as an object in the graph, so the whole assigned
        /// instance is written, not a culture name.
        /// </summary>
        public NumberFormatInfo FormatInfo { get; set; }

        public decimal MinimumDenomination { get; set; }

        public bool ShowFractionalPart { get; set; }

        /// <summary>
        /// Nothing here bounds this length or ties it to ShowFractionalPart. Both are stored and
        /// restored exactly as set.
        /// </summary>
        public int FractionalPartLength { get; set; }

        public string IsoName { get; set; }

        public string ShortNameForGui { get; set; }
        
        public string ShortName { get; set; }

        public string CentName { get; set; }
        
        public string Code { get; set; }

        #region Serialization

        private CurrencySettings(SerializationInfo info, StreamingContext context)
        {
            FormatInfo = (NumberFormatInfo)info.GetValue("FormatInfo", typeof(NumberFormatInfo));
            // Value-type entries are unboxed by the cast. A decimal such as 0.01 is stored boxed
            // by AddValue, and this line returns 0.01.
            MinimumDenomination = (decimal)info.GetValue("MinimumDenomination", typeof(decimal));
            ShowFractionalPart = (bool)info.GetValue("ShowFractionalPart", typeof(bool));
            FractionalPartLength = (int)info.GetValue("FractionalPartLength", typeof(int));
            IsoName = (string)info.GetValue("IsoName", typeof(string));
            ShortNameForGui = (string)info.GetValue("ShortNameForGui", typeof(string));
            ShortName = (string)info.GetValue("ShortName", typeof(string));
            CentName = (string)info.GetValue("CentName", typeof(string));
            Code = (string)info.GetValue("Code", typeof(string));
        }

        /// <summary>
        /// The LinkDemand asks, under code access security, that the immediate caller hold the
        /// SerializationFormatter permission before it can call this method.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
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
