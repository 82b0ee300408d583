namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    /// <summary>
    /// An entry of the reports list shown when a cafe session closes: a report or a report category.
    /// </summary>
    public interface IReportBaseCloseInfoModel
    {
    }
}
