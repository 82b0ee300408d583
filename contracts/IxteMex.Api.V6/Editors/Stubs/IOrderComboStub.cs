using IxteMex.Api.Data.Common;

namespace Stubs
{
    /// <summary>
    /// IOrderComboStub of plug-in API V6 (implemented by OrderCombo).
    /// </summary>
    public interface IOrderComboStub : IEntity
    {

    }
}
