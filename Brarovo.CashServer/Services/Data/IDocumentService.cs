using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using IDocumentItemBuilder = Brarovo.CashServer.Services.EntityBuilders.Documents.IDocumentItemBuilder;
using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Сервис для работы с документами.
    /// </summary>
    public interface IDocumentService : IInitable
    {
        /// <summary>
        /// Конвертирует DocumentProcessor в версию для общепита.
        /// </summary>
        /// <param name="documentProcessor">DocumentProcessor</param>
        /// <param name="entitiesCache">Кэш десереализованных сущностей.</param>
        /// <param name="isDeletedDocumentType">Признак, что это удалённый тип документа.</param>
        /// <param name="sourceStoreSelectionSettings">Настройки выбора склада исходника</param>
        /// <param name="destinationStoreSelectionSettings">Настройки выбора склада назначения</param>
        /// <param name="destinationCustomerSelectionSettings">Настройки выбора принимающего сотрудника</param>
        /// <param name="documentTypeSettings">Настройки и ограничения типа документов (для задания приоритета и ограничений отображения на точках продаж)</param>
        /// <returns>DocumentType (общепит.)</returns>
        DocumentType ConvertDocumentProcessor(
            DocumentProcessor documentProcessor,
            IDeserializationContext entitiesCache,
            bool isDeletedDocumentType,
            out IStoreSelectionSettings sourceStoreSelectionSettings,
            out IStoreSelectionSettings destinationStoreSelectionSettings,
            out ICustomerSelectionSettings destinationCustomerSelectionSettings,
            out IDocumentTypeSettings documentTypeSettings);

        /// <summary>
        /// Возвращает permission для работы с типом документов.
        /// </summary>
        /// <param name="documentType">Тип документа.</param>
        /// <param name="documentAction">Действие с документом.</param>
        /// <returns></returns>
        Permission GetPermissionFor(DocumentType documentType, DocumentAction documentAction);

        /// <summary>
        /// Возвращает секцию, на которой был открыт документ для текущего экземпляра кассы.
        /// </summary>
        /// <returns> <see cref="IRestaurantSection"/>.</returns>
        IRestaurantSection GetPointOfDocumentCreationForLocalTerminal();

        /// <summary>
        /// Возвращает все разрешения типов документов вместе с действием.
        /// </summary>
        /// <returns></returns>
        IEnumerable<Permission> GetAllDocumentActionPermissions();

        /// <summary>
        /// Возвращает только Create и Edit разрешения типов документов.
        /// </summary>
        /// <returns></returns>
        IEnumerable<Permission> GetCreateAndEditPermissions();

        /// <summary>
        /// Создание документа
        /// </summary>
        IDocumentBuilder CreateDocument(IConfigurablePaymentType type, DocumentType documentType, IDocumentTypeSettings settings, IRestaurantSection section, IStore sourceStore, IStore destinationStore, IUser destinationCustomer, IUser counteragent, IUser author, IUser authorizedBy);

        /// <summary>
        /// Создает позицию документа для продукта.
        /// </summary>
        /// <returns></returns>
        IDocumentItemBuilder CreateDocumentItem(IProduct product, IStore sourceStore, IStore destinationStore, IRestaurantSection section, bool byProductCookingPlaceType);

        /// <summary>
        /// Создает позицию документа на основе существующей позиции.
        /// </summary>
        IDocumentItemBuilder CreateDocumentItem(IDocumentItem item);

        /// <summary>
        /// Создает упаковку для операции
        /// </summary>
        IDocumentItemContainer CreateContainer(IContainer container, decimal amount, InventoryMode mode);

        /// <summary>
        /// Проводит документ на стороне сервера.
        /// </summary>
        /// <param name="document">Документ для проведения.</param>
        /// <param name="authData">Авторизационные данные</param>
        /// <param name="token">Маркер, хранящий блокировки связанных с документом объектов.</param>
        bool SendToServer(IDocumentEntity document, IAuthData authData, ILockedObjectsToken token);

        /// <summary>
        /// Печатает документ, если это возможно при данных настройках.
        /// </summary>
        /// <param name="document">Документ для печати.</param>
        void Print(IDocument document, int copiesCount = 1);

        /// <summary>
        /// Обновление списка элементов документа.
        /// </summary>
        /// <param name="documentBuilder">Документ.</param>
        /// <param name="items">Новый список позиций.</param>
        void UpdateItems(IDocumentBuilder documentBuilder, IEnumerable<IDocumentItemBuilder> items);

        /// <summary>
        /// Метод пытается найти склад по представляемому поставщику.
        /// </summary>
        /// <remarks>При отсутствии/удалении/невалидности склада - возвращается <c>null</c>.</remarks>
        IStore TryGetStoreByRepresentativeSupplier(IUser supplier);
    }
}
