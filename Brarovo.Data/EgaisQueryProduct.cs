using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Запрос справки о продукции
    /// </summary>
    [DataClass("EgaisQueryProduct")]
    public class EgaisQueryProduct : EgaisAbstractQuery
    {
        /// <summary>
        /// Создает запрос справки о продукции
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EgaisQueryProduct()
        {
        }

        /// <summary>
        /// Создает запрос справки о продукции
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="departmentId">id подразделения</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="versionQuery">Версия формата для запроса</param>
        public EgaisQueryProduct(Guid id, Guid? departmentId, String sourceRarId, EgaisInternalDocumentStatus status, EgaisApiVersion versionQuery) : base(id, departmentId, sourceRarId, status, versionQuery)
        {
        }

        /// <summary>
        /// Создает запрос справки о продукции
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="versionQuery">Версия формата для запроса</param>
        public EgaisQueryProduct(Guid id, String sourceRarId, EgaisInternalDocumentStatus status, EgaisApiVersion versionQuery) : base(id, sourceRarId, status, versionQuery)
        {
        }
    }
}
