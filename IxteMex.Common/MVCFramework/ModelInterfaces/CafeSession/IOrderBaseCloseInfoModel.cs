/*
 * Base close-session row: whether it can be edited and whether it is marked to close.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface IOrderBaseCloseInfoModel
    {
        bool IsEditable { get; }

        bool IsToClose { get; set; }
    }
}
