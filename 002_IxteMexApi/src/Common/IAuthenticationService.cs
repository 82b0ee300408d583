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

    internal interface ICredentials
    {
        Guid Id { get; }
    }
}
