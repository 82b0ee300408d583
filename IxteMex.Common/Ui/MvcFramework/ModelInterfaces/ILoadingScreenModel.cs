using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Contains mutable data for rendering the loading screen.
    /// </summary>
    public interface ILoadingScreenModel: IDisposable {
        /// <summary>
        /// Loading screen information.
        /// </summary>
        string Information { get; set; }

        /// <summary>
        /// Set from the background process, together with Information, so that the screen shows its
        /// progress.
        /// </summary>
        bool IsProgressBarVisible { get; set; }

        /// <summary>
        /// Visible only when the operation behind the screen can be cancelled.
        /// </summary>
        bool IsCancelButtonVisible { get; set; }
    }
}
