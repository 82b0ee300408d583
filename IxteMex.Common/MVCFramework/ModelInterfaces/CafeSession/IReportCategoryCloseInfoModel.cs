/*
 * Named category row, shown among report rows in the close-session list.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface IReportCategoryCloseInfoModel : IReportBaseCloseInfoModel
    {
        string Name { get; }
    }
}
