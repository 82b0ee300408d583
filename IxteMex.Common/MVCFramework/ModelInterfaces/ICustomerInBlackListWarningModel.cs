namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модель для предупреждения о том, что гость в черном списке
    /// </summary>
    public interface ICustomerInBlackListWarningModel
    {
        string WarningMessage { get; set; }
        string BlackListReason { get; set; }
    }
}
