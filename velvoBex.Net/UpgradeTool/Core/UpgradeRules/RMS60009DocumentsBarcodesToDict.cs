/*
 * Rewrites saved documents so the barcodes in each item's container become a key/value dictionary.
 * For every document under items, each entry of the containers list is opened to its inner
 * container element. An existing typedBarcodes element replaces the plain barcodes element;
 * otherwise each plain barcode becomes a key paired with the type UNKNOWN. The XML is edited in
 * place and the type name is passed back unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace velvoBex.Net.UpgradeTool.Core.UpgradeRules
{
    /// <summary>
    /// Баркоды документов преобразуются под ссловарь с типами (UNKNOWN)
    /// </summary>
    internal sealed class RMS60009DocumentsBarcodesToDict : IUpgradeRule, IEntityUpdateRule
    {
        #region Implementation of IUpgradeRule

        public string[] SourceTypes { get; } =
        {
            "Brarovo.CashServer.Data.Documents.Document"
        };

        /// <summary>
        /// 80 - так как 79 была для заказов
        /// </summary>
        public int Number => 80;

        public string Apply(XElement xml, string sourceType)
        {
            var documents = xml.GetEntities(ItemNameField, null);
            foreach (var document in documents)
            {
                var containers = document.GetList(ContainersCollectionField);
                foreach (var containerElement in containers)
                {
                    // Each entry holds its barcodes one level down, inside a container element,
                    // and entries without that element are skipped.
                    var container = containerElement.Element(ContainerNameField);
                    if (container == null)
                        continue;

                    var barcodes = container.Element(BarcodesNameField);
                    var typedBarcodes = container.Element(TypedBarcodesNameField);
                    if (barcodes == null && typedBarcodes == null)
                        continue;

                    //Не все RMS уже обновились до данной редакции, в которой данные паршивые поля уже удалены, они еще есть
                    if (typedBarcodes != null)
                    {
                        // When typedBarcodes is present it takes over: the old plain list is
                        // dropped and the typed element is renamed, so the container keeps a
                        // single barcodes element.
                        if (barcodes != null)
                            barcodes.Remove();

                        typedBarcodes.Name = BarcodesNameField;
                        continue;
                    }

                    // The items are copied to a list before RemoveAll clears the element. An empty
                    // list skips the container, leaving its barcodes element as it was.
                    var barcodesList = container.GetList(BarcodesNameField).ToList();
                    if (barcodesList.Count == 0)
                        continue;

                    barcodes.RemoveAll();
                    foreach (var barcode in barcodesList)
                    {
                        // Pairs are written as alternating k and v children, so barcodes A and B
                        // give k A, v UNKNOWN, k B, v UNKNOWN.
                        barcodes.Add(new XElement("k", barcode.Value));
                        barcodes.Add(new XElement("v", "UNKNOWN"));
                    }
                }
            }
            return sourceType;
        }
        private const string ItemNameField = "items";
        private const string ContainersCollectionField = "containers";
        private const string ContainerNameField = "container"; //поле в десериализованном объекте DocumentItemWriteData
        private const string BarcodesNameField = "barcodes";
        private const string TypedBarcodesNameField = "typedBarcodes";

        #endregion
    }
}
