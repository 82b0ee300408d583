/*
 * A client price category on the cash server: ConvertFrom loads its persisted fields, code,
 * localized name and manual-assignment flag from the office-server entity.
 */
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.XmlSerialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.ServersAssignment;
using Brarovo.CashServer.Services.ServersAssignment.Clauses;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class ClientPriceCategory: ServerEntity, IRmsAssignable<Brarovo.Data.ClientPriceCategory>, IRmsCompatible<Brarovo.Data.ClientPriceCategory>, IClientPriceCategory
    {
        private LocalizableString name;
        
        public string Code { get; private set; }

        public string Name
        {
            get { return name.Value; }
        }

        public bool AssignableManually { get; private set; }        

        /// <summary>
        /// Only Id is sent back; the other constructor arguments are null or false. The result
        /// therefore identifies the category without carrying Code, Name or AssignableManually.
        /// </summary>
        Brarovo.Data.ClientPriceCategory IRmsCompatible<Brarovo.Data.ClientPriceCategory>.ConvertTo()
        {
            return new Brarovo.Data.ClientPriceCategory(Id, null, null, false, null);
        }

        public void ConvertFrom(Brarovo.Data.ClientPriceCategory source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            Code = source.Code;
            name = LocalizableString.FromLocalizableValue(source.Name);
            AssignableManually = source.AssignableManually;
        }
    }
}
