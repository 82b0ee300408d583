/*
 * Adds correction data to the cheque task view. The base constructor runs first, so it rejects a
 * null task and copies all common cheque fields before the correction fields are read. The
 * document date and number fall back to empty strings. The additional cheque attribute is copied
 * as it is.
 */
using Brarovo.CashServer.Services.Data.FrontAgentMessages;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

    internal sealed class FfdCorrectionTask: ChequeTask, IFfdCorrectionTask
    {
        internal FfdCorrectionTask(Ffd11CorrectionTask chequeTask) : base(chequeTask)
        {
            CorrectionReason = chequeTask.CorrectionReason.ConvertToTemplateModel();
            DocumentDate = chequeTask.DocumentDate ?? string.Empty;
            DocumentNumber = chequeTask.DocumentNumber ?? string.Empty;
            AdditionalChequeAttribute = chequeTask.AdditionalChequeAttribute;
        }

        public CorrectionReason CorrectionReason { get; }
        public string DocumentDate { get; }
        public string DocumentNumber { get; }
        public string AdditionalChequeAttribute { get; }
    }
}
