using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    /// <summary>  <see cref="IPaCompanyDetails"/> </summary>
    public sealed class PaCompanyDetailsWrapper : IPaCompanyDetails
    {
        #region Сonstructor

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="details">Полученная информация о ПСП</param>
        public PaCompanyDetailsWrapper(Services.Data.PaCompanyDetails details) => details = details;

        #endregion

        #region Methods

        /// <see cref="IPaCompanyDetails.DocumentNumber"/>
        public string? DocumentNumber => details.DocumentNumber;

        /// <see cref="IPaCompanyDetails.CupCode"/>
        public string? CupCode => details.CupCode;

        /// <see cref="IPaCompanyDetails.CigCode"/>
        public string? CigCode => details.CigCode;

        #endregion
        #region Private

        /// <summary>Детали компании поставщика (ПСП)</summary>
        private readonly Services.Data.PaCompanyDetails details;
        #endregion
    }
}
