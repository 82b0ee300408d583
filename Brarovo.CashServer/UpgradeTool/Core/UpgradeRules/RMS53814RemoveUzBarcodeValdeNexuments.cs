/*
 * Collapses barcode wrappers in Document entities. Inside each item, every containers entry's
 * container child is visited, and each barcodes entry that wraps a barcode element is reduced to
 * that element's text. In orders the matching structure is reached through fixedContainers; here
 * it sits one level deeper, under container.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    /// <summary>
    /// При создании документа на перемещение алко-маркированной продукции таких продуктов используется несколько штрихкодов для определения продукта.
    /// Сейчас, в выгружаемом документе фактические штрихкоды сохраняются в узле &lt;items&gt;&lt;containers&gt;&lt;barcodes&gt;&lt;barcodeInfo&gt;&lt;barcode&gt;
    /// Этот узел структурно не совпадает с другим аналогичным и является излишеством. Этот узел удаляется путем схлопывания его в предыдущие узлы.
    /// </summary>
    internal sealed class RMS53814RemoveUzBarcodeValdeNexuments : IEntityUpdateRule
    {
        private const string ItemNameField = "items";
        private const string ContainersCollectionField = "containers";
        /// <summary>
        /// Each containers entry wraps its data in a child with this name, which is the level that
        /// holds barcodes.
        /// </summary>
        private const string ContainerNameField = "container";
        private const string BarcodesNameField = "barcodes";
        private const string BarcodeNameField = "barcode";

        public int Number => 61;

        public string Apply(XElement xml, string sourceType)
        {
            foreach (var orderItem in xml.GetEntities(ItemNameField, null))
            {
                foreach (var container in orderItem.GetList(ContainersCollectionField))
                {
                    var bindingContainer = container.Element(ContainerNameField);
                    // Containers entries without a container child are skipped.
                    if (bindingContainer != null)
                    {
                        foreach (var barcodeElement in bindingContainer.GetList(BarcodesNameField))
                        {
                            var barcode = barcodeElement.Element(BarcodeNameField);
                            if (barcode != null)
                            {
                                // RemoveAll clears children and attributes so that only the text
                                // remains after Value is set. For example, an entry holding a
                                // barcode child with text X becomes the text X. Entries that are
                                // already flat have no barcode child, so a rerun leaves them
                                // unchanged.
                                barcodeElement.RemoveAll();
                                barcodeElement.Value = barcode.Value;
                            }
                        }
                    }
                }
            }
            return sourceType;
        }

        public string[] SourceTypes { get; } = {
            "Brarovo.CashServer.Data.Documents.Document"
        };
    }
}
