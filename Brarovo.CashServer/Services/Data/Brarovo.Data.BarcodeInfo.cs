/*
 * Carries a barcode together with its optional GS1 name and fiscal code. The public constructor
 * requires a non-null barcode, and the setters are private, so the values stay fixed once built.
 */
using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class BarcodeInfo
    {
        public string Barcode { get; private set; }
        public string Gs1Name { get; private set; }
        public string FiscalCode { get; private set; }

        private BarcodeInfo() { }

        public BarcodeInfo([NotNull] string barcode, string gs1Name, string fiscalCode)
        {
            if (barcode == null)
                throw new System.ArgumentNullException("barcode");
            Barcode = barcode;
            Gs1Name = gs1Name;
            FiscalCode = fiscalCode;
        }
    }
}
