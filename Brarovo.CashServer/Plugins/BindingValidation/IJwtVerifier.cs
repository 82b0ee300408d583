using System.Collections.Generic;
using System.Security.Cryptography;

namespace Brarovo.CashServer.Plugins.BindingValidation
{
    /// <summary>
    /// portalPublicKeys holds EC keys by name. On failure the reason is returned in error.
    /// </summary>
    internal interface IJwtVerifier
    {
        /// <summary>
        /// Проверяет подпись токена по переданным публичным ключам и декодирует его содержимое.<br/>
        /// При ошибке описание возвращается в out error.
        /// </summary>
        BindingTokenPayload VerifyAndDecode(string rawJwt,
                                            IReadOnlyDictionary<string, ECParameters> portalPublicKeys,
                                            out string error);
    }
}
