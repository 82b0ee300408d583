using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Представляет реквизиты компании PA.
    /// </summary>
    public sealed class PaCompanyDetails
    {
        /// <summary>
        /// Тип документа компании.
        /// </summary>
        public PaCompanyDocumentType DocumentType { get; init; }

        /// <summary>
        /// Номер документа компании.
        /// </summary>
        public string DocumentNumber { get; init; }

        /// <summary>
        /// Код CUP.
        /// </summary>
        public string CupCode { get; init; }

        /// <summary>
        /// Код CIG.
        /// </summary>
        public string CigCode { get; init; }

        /// <summary>
        /// Для сериализации.
        /// </summary>
        public PaCompanyDetails() { }
    }
}
