using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Model for DateNumpadView, it is suitable for a calendar, showing dates and a numpad entering politically
    /// </summary>
    public interface IDateNumpadModel : IDisposable {
        /// <summary>
        /// Model for numpad state
        /// </summary>
        IDateValueInputModel ValueInput { get; }

        /// <summary>
        /// Dialog title
        /// </summary>
        string Title { get;  }

        /// <summary>
        /// Ok button text
        /// </summary>
        string OkButtonText { get; }

        /// <summary>
        /// Cancel button text
        /// </summary>
        string CancelButtonText { get; }

        /// <summary>
        /// Chosen day
        /// </summary>
        DateTime? DateSelected { get; set; }

        /// <summary>
        /// Show additional numpad area, default value is false,
        /// </summary>
        bool ShowNumpad { get; set; }
    }
}
