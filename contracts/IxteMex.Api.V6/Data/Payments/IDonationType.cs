using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// IDonationType: interface of plug-in API V6.
    /// </summary>
    public interface IDonationType : IEntity
    {

    }
}
