/*
 * Decides whether an order is a fixed-price meal from an XML blob kept in the order builder's
 * external data under a fixed key. The blob deserializes to a set of guest ids. When a guest id is
 * given, that guest's membership decides; without one, the order counts only when the set is
 * empty. Any failure, whether missing data, unreadable XML or an exception, yields false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Helpers
{
    public static class FixedPriceMealHelper
    {
        private const string ExternalDataKey = "FixedPriceMeal";

        [Obsolete]
        public static bool GetIsFpm(IBaseOrderBuilder orderBuilder, ILog log, Guid? guestId = null)
        {
            try
            {
                var externalData = orderBuilder.ExternalData.GetOrDefault(ExternalDataKey);
                if (externalData?.Data == null)
                    return false;

                var fpmXml = Deserialize(externalData.Data);
                if (fpmXml == null)
                    return false;

                if (guestId.HasValue)
                    return fpmXml.Guests.Contains(guestId.Value);

                // A non-empty guest set means the order is split per guest, so an order-level
                // answer can't be given; the case is logged and answered false.
                if (fpmXml.Guests.Count > 0)
                {
                    log.Error($"{nameof(FixedPriceMealDto)} for order #{orderBuilder.Number} ({orderBuilder.Id}) is in split state, but expected as consolidated.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                log.Error($"Error getting fpm flag for order {orderBuilder.ToLogString()}", ex);
                return false;
            }
        }

        private static FixedPriceMealDto Deserialize(string xmlData)
        {
            if (string.IsNullOrEmpty(xmlData))
                return null;

            using (var sr = new StringReader(xmlData))
            using (var reader = XmlReader.Create(sr, new XmlReaderSettings { CheckCharacters = true }))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(FixedPriceMealDto));
                    var result = serializer.Deserialize(reader);
                    reader.Close();
                    sr.Close();
                    return (FixedPriceMealDto)result;
                }
                catch
                {
                    // Malformed or unexpected XML is treated the same as absent data, so callers
                    // see null.
                    return null;
                }
            }
        }
    }

    [Serializable]
    public sealed class FixedPriceMealDto
    {
        /// <summary>
        /// Starts empty, so a newly created DTO never holds a null set.
        /// </summary>
        public HashSet<Guid> Guests { get; set; } = new HashSet<Guid>();
    }
}
