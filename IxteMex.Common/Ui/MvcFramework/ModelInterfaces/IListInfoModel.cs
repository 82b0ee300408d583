using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Contains immutable data of a dialog box for displaying list information.
    /// </summary>
    public interface IListInfoModel : IDisposable {
        /// <summary>
        /// List headline;
        /// </summary>
        string Title { get; }

        /// <summary>
        /// List information;
        /// </summary>
        string InfoText { get; }

        /// <summary>
        /// List items;
        /// </summary>
        IList<string> Items { get; }
    }
}
