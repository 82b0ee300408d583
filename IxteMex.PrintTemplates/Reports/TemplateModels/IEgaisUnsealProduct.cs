using System;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Alcohol product opened for sale by the glass.</summary>
    public interface IEgaisUnsealProduct
    {
        string EgaisAlcCode { get; }
        string FullName { get; }
        decimal Capacity { get; }
        DateTime OpenTime { get; }
        string WriteoffType { get; }
    }
}
