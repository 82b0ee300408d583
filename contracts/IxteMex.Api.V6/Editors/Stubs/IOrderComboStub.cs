using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// IOrderComboStub of plug-in API V6 (implemented by OrderCombo).
    /// </summary>
    public interface IOrderComboStub : IEntity
    {

    }
}
