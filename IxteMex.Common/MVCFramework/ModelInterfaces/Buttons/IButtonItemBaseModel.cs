/*
 * Base button item contract: name, enabled and selected flags, with an optional typed bound
 * object.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Buttons
{
    public interface IButtonItemBaseModel
    {
        string Name { get; set; }
        bool Enabled { get; }
        bool Selected { get; set; }
    }

    public interface IButtonItemBaseModel<TObj> : IButtonItemBaseModel
    {
        TObj Object { get; }
    }
}
