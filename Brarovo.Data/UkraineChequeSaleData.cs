namespace Brarovo.Data;

using System.Collections.Generic;

/// <summary>
/// DTO, содержащее дополнительную информацию по позиции для фискализации под Украину
/// </summary>
public sealed class UkraineChequeSaleData
{
    /// <inheritdoc cref="UkraineChequeSaleData"/>
    public UkraineChequeSaleData()
    {
    }
    
    /// <inheritdoc cref="UkraineChequeSaleData"/>
    /// <param name="markingCodes">Коды товаров</param>
    /// <param name="containerBarcode">Штрихкод ёмкости (для алкогольной продукции)</param>
    public UkraineChequeSaleData(List<string> markingCodes, string containerBarcode)
    {
        // The list is stored by reference, so later edits by the caller show up here. Either value
        // may be null, and the parameterless constructor leaves both null.
        MarkingCodes = markingCodes;
        ContainerBarcode = containerBarcode;
    }
    
    /// <summary>
    /// Коды товаров https://taxservice.gov.ua/?news=1644480971
    /// </summary>
    public List<string> MarkingCodes { get; set; }
    
    /// <summary>
    /// Штрихкод остатка бутылки для проведения заказа котнейнерным методом (закачки)
    /// </summary>
    public string ContainerBarcode { get; set; }
}
