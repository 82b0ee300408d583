using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.Data.Device
{
    public interface IPrintingDeviceInfo : IEntity
    {
        string FriendlyName { get; }
        ITerminal RelatedTerminal { get; }
    }
}
