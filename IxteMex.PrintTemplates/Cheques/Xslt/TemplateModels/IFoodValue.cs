namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Food value as XSLT cheque templates see it.</summary>
    public interface IFoodValue
    {
        bool IsEmpty { get; }
        decimal Fat { get; }
        decimal Protein { get; }
        decimal Carbohydrate { get; }
        decimal Caloricity { get; }
    }
}
