namespace Brarovo.Data;


/// <summary>
/// DTO, содержащее дополнительную информацию по позиции для фискализации под Казахстан
/// </summary>
public sealed class KzChequeSaleData
{
    /// <inheritdoc cref="KzChequeSaleData"/>
    public KzChequeSaleData()
    {
    }
    
    /// <inheritdoc cref="KzChequeSaleData"/>
    /// <param name="unit">Код единицы измерения товара</param>
    public KzChequeSaleData(int? unit)
    {
        // Null means no unit code is given. The value is a code from reference 3, not a quantity.
        Unit = unit;
    }
    
    /// <summary>
    /// Код единиц измерения товара. 
    /// Определён справочником "Единицы измерения" (Справочник 3). 
    /// </summary>
    public int? Unit { get; set; }
}
