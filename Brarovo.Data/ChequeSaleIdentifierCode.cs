namespace Brarovo.Data;

using System;

/// <summary>
/// DTO, представляющее базовую структуру для разного вида кодов для идентификации при фискализации позиции
/// </summary>
public class ChequeSaleIdentifierCode
{
    /// <summary>
    /// Идентификатор кода
    /// </summary>
    public Guid Id;
    
    /// <summary>
    /// Код
    /// </summary>
    public string Code;

    /// <inheritdoc cref="ChequeSaleIdentifierCode"/>
    public ChequeSaleIdentifierCode()
    {
    }

    /// <inheritdoc cref="ChequeSaleIdentifierCode"/>
    /// <param name="id"> Идентификатор </param>
    /// <param name="code"> Код </param>
    public ChequeSaleIdentifierCode(Guid id, string code)
    {
        // Both values are stored as given, without checks. The parameterless constructor leaves Id
        // as Guid.Empty and Code as null.
        Id = id;
        Code = code;
    }
}
