namespace Brarovo.Data
{
    using System.Collections.Generic;

    /// <summary> Фискальный тег </summary>
    /// <param name="Code"> Код тега </param>
    /// <param name="Value"> Значение тега </param>
    /// <param name="ChildTags"> Дочерние теги <see cref="Data.FiscalTag"/> </param>
    public record FiscalTag(int Code, string Value, List<FiscalTag> ChildTags)
    {
        /// <inheritdoc cref="FiscalTag(int, string, List{FiscalTag})"/>
        public FiscalTag() : this(default, default, new List<FiscalTag>())
        {
        }
    }
}
