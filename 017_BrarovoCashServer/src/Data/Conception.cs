/*
 * Keeps a concept's name and code on the cash server and converts in both directions with
 * Brarovo.Data.Conception: ConvertFrom fills the fields from the source, and ConvertTo builds a
 * new source object from Id, Name and Code.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary> Информация о концепции </summary>
    [ServerRootEntity]
    public sealed class Conception : ServerEntity, IRmsAssignable<Brarovo.Data.Conception>, IRmsCompatible<Brarovo.Data.Conception>, IConception
    {
        private LocalizableString name;
        /// <summary> Наименование концепции </summary>
        public string Name
        {
            get { return name.Value; }
        }

        /// <summary> Код концепции </summary>
        public string Code
        {
            get;
            private set;
        }

        public void ConvertFrom(Brarovo.Data.Conception source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            Code = source.Code;
        }


        /// <summary>
        /// The name is rebuilt as a new LocalizableValue from the plain Name string, not from the
        /// stored LocalizableString.
        /// </summary>
        public Brarovo.Data.Conception ConvertTo()
        {
            return new Brarovo.Data.Conception(Id, new LocalizableValue(Name), Code);
        }
    }
}
