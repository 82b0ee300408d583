namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Kitchen cheque info as XSLT cheque templates see it.</summary>
    public interface IKitchenChequeInfo
    {
        IOrderInfo Order { get; }
        bool HasCourses { get; }
        int PrinterCounter { get; }
    }
}
