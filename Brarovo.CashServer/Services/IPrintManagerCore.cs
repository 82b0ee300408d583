using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис для печати чеков
    /// </summary>
    public interface IPrintManagerCore : Agent.Print.IPrintManagerBase
    {
        /// <summary>
        /// Печатает пречек по заказу
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="currentUser">Пользователь</param>
        /// <param name="reprintBill">Признак повторной печати пречека</param>
        /// <param name="allowTerminalOverride">Использовать спец. шаблоны на терминале (для указанных официантов), задаваемые через админку RMS</param>
        void PrintBill(IBaseOrder order, IUser currentUser, bool reprintBill, bool allowTerminalOverride = true);

        /// <summary>
        /// Печатает Markup на том принтере, где для всех чеков (report) установлено печать.
        /// </summary>
        /// <param name="document">документ в виде xml-дерева.</param>
        void PrintMarkupAsReport(XElement document);

        /// <summary>
        /// Печатает Markup на всех принтерах для всех чеков (report).
        /// </summary>
        /// <param name="document">документ в виде xml-дерева.</param>
        Brarovo.Data.AgentPostResult[] PrintReport(XElement document);

        /// <summary>
        /// Формирует шаблон в соответствии с настройками выбранного для печати PrintingDevice.
        /// </summary>
        /// <param name="printingDeviceId">выбранный для печати PrintingDevice</param>
        /// <param name="documentMarkup">Шаблон <see cref="PrintDocument"/> для печати по описанному выше формату.</param>
        XElement FormatDocumentOnPrintingDevice(Guid printingDeviceId, XElement documentMarkup);

        /// <summary>
        /// Напечатан ли последний чек (есть ли что-то в печати)
        /// </summary>
        /// <param name="printer">принтер</param>
        bool ReadyForPrinting(IAgentDevice printer);

        /// <summary>
        /// Печатает сервисный чек при первом бросании блюд
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="products">Товары</param>
        /// <param name="currentUser">Официант</param>
        /// <param name="printerCounter">Счетчик принтеров</param>
        void PrintFirstServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItemBuilder> products, IUser currentUser, IPrinterCounter printerCounter);

        /// <summary>
        /// Печатает сервисный чек при перепечатывании удаленных блюд
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="products">Товары</param>
        /// <param name="deleteReason">Причина удаления</param>
        /// <param name="printerCounter">Счетчик принтеров</param>
        void PrintProductsDeletedServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> products, string deleteReason, IPrinterCounter printerCounter);

        /// <summary>
        /// Печатает сервисный чек при перепечатывании удаленных модификаторов.
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="modifiers">Модификаторы</param>
        /// <param name="deleteReason">Причина удаления</param>
        /// <param name="printerCounter">Счетчик принтеров</param>
        void PrintModifiersDeletedServiceCheque(IBaseOrder order, IList<IChoiceBindingEntry> modifiers, string deleteReason, IPrinterCounter printerCounter);

        /// <summary>
        /// Печатает сервисный чек при подаче блюд "волной"
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="courseProducts">Блюда</param>
        /// <param name="course">Номер курса</param>
        /// <param name="currentUser">Официант</param>
        /// <param name="printerCounter">Счетчик принтеров</param>
        void PrintAllCourseServeCheque(IBaseOrder order, IEnumerable<ICookingOrderItem> courseProducts, int course, IUser currentUser, IPrinterCounter printerCounter);

        /// <summary>
        /// Печатает сервисный чек при подаче блюд
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="products">Блюда</param>
        /// <param name="printerCounter">Счетчик принтеров</param>
        void PrintProductsServeCheque(IBaseOrder order, IEnumerable<ICookingOrderItem> products, IPrinterCounter printerCounter);

        /// <summary>
        /// Печатает предварительный чек банкета
        /// </summary>
        void PrintBanquetPreliminaryCheque(IReserve reserve);
        
        /// <summary>
        /// Печатает товарный чек для заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="cafeSession">Смена</param>
        /// <param name="chequesCount">Требуемое количество чеков</param>
        void PrintCashMemo(IBaseOrder order, ICafeSession cafeSession, int chequesCount);

        /// <summary>
        /// Печатает товарный чек для закрытого чека
        /// </summary>
        /// <param name="order">Закрытый чек</param>
        /// <param name="agentDevice">Указывает принтер с которого необходимо печатать чек</param>
        void PrintCashMemo(Data.PastOrders.PastOrderDto order, IAgentDevice agentDevice = null);

        /// <summary>
        /// Формирует товарный чек для закрытого чека
        /// </summary>
        /// <param name="order">Закрытый чек</param>
        XElement GetCashMemoChequeMarkup(Data.PastOrders.PastOrderDto order);

        /// <summary>
        /// Печать информации о резерве зала на принтер резерва зала.
        /// </summary>
        void PrintTablesReserveInfo(IReserve reserve);
        
        /// <summary>
        /// Получение printdata для простого чека со счётом.
        /// </summary>
        /// <param name="order">Заказ по которому печатается чек со счётом.</param>
        /// <param name="currentUser">Текущий пользователь.</param>
        /// <param name="tapeWidth">Ширина ленты в зависимости от типа принтера.</param>
        string GetBillChequeText(IBaseOrder order, IUser currentUser, int tapeWidth);

        /// <summary>
        /// Открыть ящик на принтере.
        /// </summary>
        /// <param name="printerId">Идентификатор принтера.</param>
        void OpenCashDrawer(Guid printerId);

        /// <summary>
        /// Открыть ящик на биллпринтере зала.
        /// </summary>
        /// <param name="section">Зал</param>
        void OpenBillPrinterCashDrawer(IRestaurantSection section);

        /// <summary>
        /// Напечатать данные на биллпринтере
        /// </summary>
        /// <param name="printerId">Идентификатор рпинтера.</param>
        /// <param name="document">Шаблон печати.</param>
        Task<Brarovo.Data.AgentPostResult[]> PrintOnPrintingDevice(Guid printerId, XElement document);

        /// <summary>
        /// Печатает предчек на билл принтере
        /// </summary>
        /// <param name="section">Зал</param>
        /// <param name="document">Шаблон <see cref="PrintDocument"/> для печати по описанному выше формату</param>
        Task<Brarovo.Data.AgentPostResult[]> PrintBillDirect(IRestaurantSection section, XElement document);

        /// <summary>
        /// Печатает документы на билл принтере (не исп для чеков продажи)
        /// </summary>
        /// <param name="section">Зал</param>
        /// <param name="document">Шаблон <see cref="PrintDocument"/> для печати по описанному выше формату</param>
        Task<Brarovo.Data.AgentPostResult[]> PrintDocumentDirect(IRestaurantSection section, XElement document);

        /// <summary>
        /// Печатает стикер на принтере стикеров
        /// </summary>
        /// <param name="section">Зал</param>
        /// <param name="document">Шаблон <see cref="PrintDocument"/> для печати по описанному выше формату</param>
        Task<Brarovo.Data.AgentPostResult[]> PrintStickerDirect(IRestaurantSection section, XElement document);

        /// <summary>
        /// Печатает блюдо
        /// </summary>
        /// <param name="section">Зал</param>
        /// <param name="document">Шаблон <see cref="PrintDocument"/> для печати по описанному выше формату</param>
        Task<Brarovo.Data.AgentPostResult[]> PrintDishDirect(IRestaurantSection section, XElement document);

        /// <summary>
        /// Печатает сервисный чек при смене столика
        /// </summary>
        void PrintTableChangeCheque(IBaseOrder order, ITable tableFrom, IPrinterCounter printerCounter);

        /// <summary>
        /// Печатает сервисный чек при перемещении заказа
        /// </summary>
        void PrintOrderMoveCheque(IBaseOrderBuilder orderFrom, IBaseOrderBuilder orderTo, IPrinterCounter printerCounter);

        /// <summary>
        /// Печатает сервисный чек при перемещении позиций заказа
        /// </summary>
        void PrintProductsMoveCheque(IBaseOrder orderFrom, IBaseOrder orderTo, IPrinterCounter printerCounterFrom, IPrinterCounter printerCounterTo);

        /// <summary>
        /// Печатает сервисный чек при повторной печати
        /// </summary>
        void PrintRepeatServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItemBuilder> products, IUser currentUser, IPrinterCounter printerCounter);

        /// <summary>
        /// Печатает чек после успешного внесения предоплаты
        /// </summary>
        /// <param name="cashier">Кассир</param>
        /// <param name="cashRegister">Касса</param>
        /// <param name="order">Заказ</param>
        /// <param name="prepays">Информация о данных платежа</param>
        void PrintPrepayCheque(IUser cashier, ICashRegister cashRegister, IBaseOrder order, IReadOnlyCollection<(decimal, IPaymentType, CurrencyInfo, string)> prepays);

        /// <summary>
        /// Печатает чек после успешного возврата предоплаты
        /// </summary>
        /// <param name="cashier">Кассир</param>
        /// <param name="cashRegister">Касса</param>
        /// <param name="order">Заказ</param>
        /// <param name="prepays">Информация о данных платежа</param>
        void PrintPrepayReturnCheque(IUser cashier, ICashRegister cashRegister, IBaseOrder order, IReadOnlyCollection<(decimal, IPaymentType, CurrencyInfo, string)> prepays);

        /// <summary>
        /// Печатает сервисный чек банкета при первом бросании блюд
        /// </summary>
        /// <param name="order">Заказ (хэдер)</param>
        /// <param name="products">Элементы заказа</param>
        /// <param name="printerCounter">Счетчик принтеров</param>
        void PrintFirstBanquetServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> products, IPrinterCounter printerCounter);

        /// <summary>
        /// Печатает сервисный чек банкета при повторной печати
        /// </summary>
        /// <param name="order">Заказ (хэдер)</param>
        /// <param name="products">Элементы заказа</param>
        /// <param name="printerCounter">Счетчик принтеров</param>
        void PrintRepeatBanquetServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> products, IPrinterCounter printerCounter);

        /// <summary>
        /// Печатает счет-фактуру
        /// </summary>
        /// <param name="vatInvoiceParameters">Параметры счета фактуры.</param>
        /// <param name="vatInvoiceItems">Позиции счета фактуры.</param>
        /// <param name="vatPayments">Суммы платежей по типам оплаты.</param>
        /// <param name="order">Заказ (хэдер)</param>
        /// <param name="cafeSession">Смена</param>
        void PrintVatInvoiceCheque(VatInvoiceParameters vatInvoiceParameters, IReadOnlyCollection<Brarovo.Data.AbstractVatInvoiceItem> vatInvoiceItems, 
            IReadOnlyDictionary<IPaymentType, decimal> vatPayments, IBaseOrder order, ICafeSession cafeSession);

        /// <summary>
        /// Печатает чек по завершении приготовления заказа
        /// </summary>
        /// <param name="kitchenOrder">Заказ с кухни</param>
        /// <param name="cookingItems"> Блюда, печатаемые отложено.</param>
        void PrintCookingCompletedCheque(IKitchenOrder kitchenOrder, IReadOnlyCollection<KitchenDelayedPrintingItem> cookingItems);

        /// <summary>
        /// Печатает отчет по денежным ящикам
        /// </summary>
        /// <param name="cafeSession">Смена</param>
        void PrintCashDrawersReport(ICafeSession cafeSession);
        
        /// <summary>
        /// Печатает Markup на том принтере, где для всех чеков (report) установлено печать,
        /// с последующим выполнением указанного действия.
        /// </summary>
        /// <param name="document">документ в виде xml-дерева.</param>
        /// <param name="continuation">Действие, которое необходимо выполнить после завершения печати чека, 
        /// в качестве которого будет переданы <see cref="Brarovo.Data.AgentPostResult"/></param>
        void PrintMarkupAsReportWithContinuation(XElement document, Action<Task<Brarovo.Data.AgentPostResult[]>> continuation);
        /// <summary>
        /// Наличие установленного принтера для отчётов.
        /// </summary>
        /// <returns>Есть ли такой.</returns>
        bool IsReportPrinterSet();
    }
}
