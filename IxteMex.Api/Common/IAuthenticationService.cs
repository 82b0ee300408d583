using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.Common
{
    /// <summary>
    /// Every authentication call takes a factory for the exception to throw, so the caller chooses
    /// the exception type that reaches plugins.
    /// </summary>
    internal interface IAuthenticationService : IDisposable
    {
        ICredentials GetDefaultCredentials(Func<string, Exception> createAuthenticationException);

        ICredentials AuthenticateByPin(string pin, Func<string, Exception> createAuthenticationException);

        ICredentials AuthenticateByUser(IUser user, Guid clientId, Func<string, Exception> createAuthenticationException);

        /// <summary>
        /// Resolves a user from the id of previously issued credentials; the factory builds the
        /// exception for an invalid session.
        /// </summary>
        IUser GetUser(Guid credentialsId, Func<Exception> createUserSessionInvalidException);
    }

    /// <summary>
    /// The host's credentials are the plug-in API's: a plug-in gets them and hands them back to its
    /// operations, which resolve the user by their id.
    /// </summary>
    internal interface ICredentials : IxteMex.Api.Data.Security.ICredentials
    {
    }
}
