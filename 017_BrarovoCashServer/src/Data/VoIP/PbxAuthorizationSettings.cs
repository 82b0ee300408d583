/*
 * Immutable login and password for PBX authorization, copied from the data-layer settings by a
 * factory that yields null when the source has neither value.
 */
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data.VoIP;
using CashEntities = Brarovo.Data;

namespace Brarovo.CashServer.Data.VoIP
{
    [CashServerDataClass]
    public sealed class PbxAuthorizationSettings : IPbxAuthorizationSettings
    {
        public string Login => login;
        private readonly string login;

        public string Password => password;
        private readonly string password;

        #region Constructor
        private PbxAuthorizationSettings()
        {
        }

        private PbxAuthorizationSettings(CashEntities.PbxAuthorizationSettings source)
        {
            this.login = source.Login;
            this.password = source.Password;
        }

        /// <returns>Null if form source if all fields are empty</returns>
        public static PbxAuthorizationSettings ConvertIfNotEmpty(CashEntities.PbxAuthorizationSettings source)
        {
            // Only null counts as empty: empty strings still produce an instance, and a null
            // source throws NullReferenceException here.
            if (source.Login == null && source.Password == null)
            {
                return null;
            }

            return new PbxAuthorizationSettings(source);
        }
        #endregion
    }
}
