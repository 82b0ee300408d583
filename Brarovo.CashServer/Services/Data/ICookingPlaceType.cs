/*
 * A server entity with a name, a cooking time standard and a committent user, which also
 * implements IRmsCompatible over Brarovo.Data.CookingPlaceType.
 */
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    public interface ICookingPlaceType : IServerEntity, Brarovo.CashServer.Data.IRmsCompatible<Brarovo.Data.CookingPlaceType>
    {
        CookingTimeStandard CookingTime { get; }
        string Name { get; }
        IUser Committent { get; }
    }
}
