/*
 * A department entity that adds only conversion to Brarovo.Data.Department through ConvertTo.
 */
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Точки продаж
    /// </summary>
    public interface IDepartment : IDepartmentEntity
    {
        Brarovo.Data.Department ConvertTo();
    }
}
