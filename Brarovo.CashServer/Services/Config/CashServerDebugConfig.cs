/*
 * Holds debug settings fixed in code: the constructor fills two named magnetic-track entries and
 * turns debug and window modes off with an empty auto-login name. Save would serialize the object
 * to XML at FileName, but Enabled returns false, so it returns without writing.
 * IsRegionalFeatureAllowed looks a feature's _Value up in regionalFeatures, which nothing in this
 * class fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using MagnetTrackData = Brarovo.Framework.Common.CardProcessor.MagnetTrackData;
using Brarovo.Framework.Common.Configuration;
using IxteMex.Common.Core;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Config
{
    [DataClass("CashServerDebugConfig")]
    public sealed class CashServerDebugConfig : ICashServerDebugConfig
    {
        public static bool Enabled
        {
            get { return false; }
        }

        private readonly bool debugMode;

        public bool DebugMode
        {
            get { return debugMode; }
        }

        private readonly Dictionary<string, MagnetTrackData> cards;

        public IReadOnlyDictionary<string, MagnetTrackData> Cards
        {
            get { return cards; }
        }

        private readonly bool windowMode;

        public bool WindowMode
        {
            get { return windowMode; }
        }

        private readonly string autoLoginUserName;

        public string AutoLoginUserName
        {
            get { return autoLoginUserName; }
        }

        private readonly Dictionary<string, bool> regionalFeatures = new Dictionary<string, bool>();

        public bool? IsRegionalFeatureAllowed(RegionalFeatureId feature)
        {
            // Returns the stored flag, or the supplied default null when the key is absent, so
            // null means no override rather than false.
            return regionalFeatures.GetOrDefault(feature._Value, default(bool?));
        }

        public CashServerDebugConfig()
        {
            cards = new Dictionary<string, MagnetTrackData>
            {
                {"Administrator", new MagnetTrackData(null, ";77?",
                    string.Empty, "77", string.Empty, ";77?")},
                {"Weldelix", new MagnetTrackData(null, ";0000000000000000=000000=00?", string.Empty,
                    "0000000000000000=000000=00", string.Empty, ";0000000000000000=000000=00?")}
            };
            debugMode = false;
            windowMode = false;
            autoLoginUserName = string.Empty;
        }

        public void Save()
        {
            // Enabled is hard-coded to false, so Save returns here and no file is written.
            if (!Enabled)
            {
                return;
            }

            // The using block disposes the writer, and StreamWriter replaces any existing file at
            // this path.
            using (var writer = new StreamWriter(FileName))
            {
                var data = ServiceFactory.Instance.Serialization.ToFancyXml(this, "CashServerDebugConfig");
                writer.Write(data);
                writer.Flush();
            }
        }

        public static String FileName
        {
            // Gives "CashServerDebugConfig.xml" inside HomePathHelper.HomePath.
            get { return Path.Combine(HomePathHelper.HomePath, "CashServerDebugConfig") + ".xml"; }
        }
    }
}
