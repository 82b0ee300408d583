/*
 * Declares the refund cheque lookup form: six inputs that may be null, each with a matching
 * IsValid flag, plus an overall IsValidInput and a progress bar flag.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IKzRefundChequeInfoModel {

        // chaning them would change validation
        bool? Offline { get; set; }
        string FiscalSign { get; set; }
        string RegistrationNumber { get; set; }
        /// <summary>
        /// Date and time of day are kept as separate nullable values, each with its own validity
        /// flag.
        /// </summary>
        DateTime? Date { get; set; }
        TimeSpan? TimeOfDay { get; set; }
        decimal? Sum { get; set; }

        // changing it will have no effect on validation
        bool ProgressBarVisible { get; set; }
        
        bool IsValidOffline { get; }
        bool IsValidFiscalSign { get; }
        bool IsValidRegistrationNumber { get; }
        bool IsValidDate { get; }
        bool IsValidTimeOfDay { get; }
        bool IsValidSum { get; }
        bool IsValidInput { get; }

    }
}
