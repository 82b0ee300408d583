namespace Brarovo.Data;

/// <summary>
/// Инфо о единице измерения
/// </summary>
public sealed class MeasuringUnitInfo
{
    /// <inheritdoc cref="MeasuringUnitInfo"/>
    public MeasuringUnitInfo()
    {
    }

    /// <inheritdoc cref="MeasuringUnitInfo"/>
    /// <param name="fullName">Полное наименование единицы измерения</param>
    /// <param name="name">Краткое обозначение единицы измерения</param>
    /// <param name="code">Код единицы измерения</param>
    public MeasuringUnitInfo(string fullName, string name, string code)
    {
        // No argument is checked, so any of them may be null. Code is kept as a string, so leading
        // zeros in a code are preserved.
        FullName = fullName;
        Name = name;
        Code = code;
    }

    /// <summary>
    /// Полное наименование единицы измерения
    /// </summary>
    public string FullName { get; set; }
    
    /// <summary>
    /// Краткое обозначение единицы измерения
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Код ОКЕИ
    /// </summary>
    public string Code { get; set; }
}
