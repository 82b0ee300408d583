using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// The signed-in user as the plug-in API sees it: who is signed in now, and a stream of changes.
    /// </summary>
    public interface ISessionModelBase
    {
        /// <summary>
        /// Null when nobody is signed in.
        /// </summary>
        IUser CurrentUser { get; }

        /// <summary>
        /// Emits the new current user each time the user changes.
        /// </summary>
        IObservable<IUser> CurrentUserChanged { get; }
    }
}
