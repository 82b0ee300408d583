/*
 * Report category entry in the close list, which adds only a name.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
	public interface IReportCategoryCloseInfoModel : IReportBaseCloseInfoModel
	{
		string Name { get; }
	}
}
