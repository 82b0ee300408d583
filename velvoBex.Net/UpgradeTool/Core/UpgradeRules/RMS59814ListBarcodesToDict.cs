/*
 * Rewrites saved orders and delivery orders so each fixed container's barcode list becomes a
 * key/value dictionary. For every order under the items field and every one of its fixed
 * containers, an existing typedBarcodes element replaces the plain barcodes element. Otherwise
 * each plain barcode becomes a key paired with the type UNKNOWN, edited in place in the XML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace velvoBex.Net.UpgradeTool.Core.UpgradeRules
{
    /// <summary>
    /// Списки баркодов преобразуются под ссловарь с типами (UNKNOWN)
    /// </summary>
    internal sealed class RMS59814ListBarcodesToDict : IUpgradeRule, IEntityUpdateRule
    {
        #region Implementation of IUpgradeRule

        public string[] SourceTypes { get; } =
        {
            "Brarovo.CashServer.Data.Orders.CommonOrder",
            "Brarovo.CashServer.Data.Deliveries.DeliveryOrder",
        };

        public int Number => 79;

        public string Apply(XElement xml, string sourceType)
        {
            var orders = xml.GetEntities(OrderItemNameField, null);
            foreach (var order in orders)
            {
                var fixedContainers = order.GetList(FixedContainersNameField);
                foreach (var container in fixedContainers)
                {
                    var barcodes = container.Element(BarcodesNameField);
                    var typedBarcodes = container.Element(TypedBarcodesNameField);
                    if (barcodes == null && typedBarcodes == null)
                        continue;

                    //Не все RMS уже обновились до данной редакции, в которой данные паршивые поля уже удалены, они еще есть
                    if (typedBarcodes != null)
                    {
                        // When typedBarcodes is present it takes over: the old plain list is
                        // dropped and the typed element is renamed, so the container keeps one
                        // barcodes element.
                        if (barcodes != null)
                            barcodes.Remove();

                        typedBarcodes.Name = BarcodesNameField;
                        continue;
                    }
                    // The items are copied to a list first, so their values survive RemoveAll
                    // clearing the element. Barcodes 123 and 456 become k 123, v UNKNOWN, k 456, v
                    // UNKNOWN. An empty list leaves an empty barcodes element.
                    var barcodesList = container.GetList(BarcodesNameField).ToList();
                    barcodes.RemoveAll();
                    foreach (var barcode in barcodesList)
                    {
                        barcodes.Add(new XElement("k", barcode.Value));
                        barcodes.Add(new XElement("v", "UNKNOWN"));
                    }
                }
            }
            // The type name is returned unchanged, since only fields inside the entity are
            // reshaped.
            return sourceType;
        }
        private const string OrderItemNameField = "items";
        private const string FixedContainersNameField = "fixedContainers"; //поле в десериализованном объекте OrderItem
        private const string BarcodesNameField = "barcodes";
        private const string TypedBarcodesNameField = "typedBarcodes";

        #endregion
    }
}
