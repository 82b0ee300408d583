using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Exposes (immutable data of) environment information.
    /// </summary>
    public interface IEnvironmentInfoModel: IDisposable {
        /// <summary>
        /// Read once when the model is created, so it does not follow later changes in server
        /// availability.
        /// </summary>
        bool IsServerAvailable { get; }
    }
}
