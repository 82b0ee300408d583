/*
 * Immutable pairing of a container with a barcode string and an optional GTIN. The constructor
 * rejects a null container or barcode, while the GTIN may be left out and then stays null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Services.Data
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public sealed class BarcodeContainer
    {
        private readonly IContainer container;
        private readonly string barcode;
        private readonly string gtin;

        [UsedImplicitly]
        public BarcodeContainer(IContainer container, string barcode, string gtin = null)
        {
            if (container == null)
                throw new ArgumentNullException("container");
            if (barcode == null)
                throw new ArgumentNullException("barcode");
            this.container = container;
            this.barcode = barcode;
            this.gtin = gtin;
        }

        [UsedImplicitly]
        public string Barcode { get { return barcode; } }

        [UsedImplicitly]
        public IContainer Container { get { return container; } }

        /// <summary>
        /// Null whenever the constructor was called without a GTIN.
        /// </summary>
        [UsedImplicitly]
        public string Gtin { get { return gtin; } }
    }
}
