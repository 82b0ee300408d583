using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модель для интерфейса редактирования маркированного товара
    /// </summary>
    public interface ICommodityMarkEditModel
    {
        /// <summary>
        /// Ссылка на позицию заказа
        /// </summary>
        IDishOrderEntry DishOrderEntry { get; }

        /// <summary>
        /// Ссылка на составное блюдо (composite), если товар (item) находится в составном блюде
        /// </summary>
        IProductOrderItem ParentOrderItem { get; }

        /// <summary>
        /// Ссылка на текущий заказ
        /// </summary>
        IBaseOrder Order { get; }

        /// <summary>
        /// Удалять маркировку или нет
        /// </summary>
        bool IsDeleteMark { get; }

        /// <summary>
        /// Информация о кодах маркировки
        /// </summary>
        ICommodityMarkInfo CommodityMarkInfo { get; set; }

        /// <summary>
        /// Выбранная упаковка
        /// </summary>
        IContainer SelectedContainer { get; set; }

        /// <summary>
        /// Количество товаров в текущей упаковке
        /// </summary>
        int? PackagingAmount { get; set; }

        /// <summary>
        /// Перечень упаковок
        /// </summary>
        IReadOnlyCollection<IContainer> Containers { get; }

        /// <summary>
        /// Текст подтверждения при сверке кодов маркировки или вывода информации по коду
        /// </summary>
        string MarkConfirmText { get; set; }

        /// <summary>
        /// Тип сообщения о подтверждении маркировки
        /// </summary>
        MessageType MarkConfirmMessageType { get; set; }

        /// <summary>
        /// Показывать прогресс бар
        /// </summary>
        bool ProgressBarVisible { get; set; }

        /// <summary>
        /// Доступно для добавления количества товаров в текущей упаковке
        /// </summary>
        bool CanAddPackagingAmount { get; }

        /// <summary>
        /// Доступно для удаления количества товаров в текущей упаковке
        /// </summary>
        bool CanRemovePackagingAmount { get; }

        /// <summary>
        /// Разрешено задать количество товаров в текущей упаковке
        /// </summary>
        bool CanSetPackagingAmount { get; set; }

        /// <summary>
        /// Доступно для применения текущего количества товаров в текущей упаковке
        /// </summary>
        bool CanEditPackagingAmount { get; set; }

        /// <summary>
        /// Доступно для сохранения или применения
        /// </summary>
        bool CanSave { get; set; }

        /// <summary>
        /// Доступно для повторения сканирования DataMatrix кода
        /// </summary>
        bool CanScanAgain { get; set; }

        /// <summary>
        /// Разрешено пропускать маркировку при добавлении товара в заказ
        /// </summary>
        bool CanSkipMarkScan { get; }

        /// <summary>
        /// Разрешено ручной ввод кодов маркировки
        /// </summary>
        bool CanSetMarkManually { get; set; }

        /// <summary>
        /// Разрешено отображать панель регионального функционала
        /// </summary>
        bool IsRegionalFeaturePanelEnabled { get; set; }

        /// <summary>
        /// Ведется процесс обработки кодов маркировки
        /// </summary>
        bool IsMarkProcessing { get; set; }

        /// <summary>
        /// Чек коррекции
        /// </summary>
        bool IsCorrectionCheque { get; }

        /// <summary>
        /// Перечень бутылок из одного ШК
        /// (превью перечня кодов маркировок)
        /// </summary>
        IReadOnlyCollection<string> IntermediateMarkBarcodes { get; }
    }
}
