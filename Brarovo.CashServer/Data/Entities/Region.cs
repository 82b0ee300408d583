/*
 * Server-side region entity that holds a localizable internal name. ConvertFrom fills it from the
 * source region through the deserialization context.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Default;
using Brarovo.CashServer.Services.EntityAuditing;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities
{
    /// <summary>
    /// Регион
    /// </summary>
    [ServerRootEntity]
    public sealed class Region : ServerEntity, IRmsAssignable<Brarovo.Data.Region>, IRegion
    {
        /// <summary>
        /// This is not readonly because ConvertFrom assigns it after construction. Name returns its
        /// Value.
        /// </summary>
        private LocalizableString name;

        /// <summary>
        /// Внутреннее имя
        /// </summary>
        public string Name
        {
            get { return name.Value; }
        }

        public void ConvertFrom(Brarovo.Data.Region source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
        }
    }
}
