using System;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using ActionAfterPaymentType = Brarovo.CashServer.Services.Core.ActionAfterPaymentType;
using ActionAfterPrintType = Brarovo.CashServer.Services.Core.ActionAfterPrintType;
using DishesSelectionMode = Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode;
using DeliveryInvoiceFormat = Brarovo.CashServer.Services.Data.DeliveryInvoiceFormat;

#nullable enable

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис конфигурационной информации.
    /// </summary>
    public interface IConfigService : IInitable
    {
        /// <summary>
        /// Конфигурация ресто-слэйв сервера.
        /// </summary>
        [Obsolete("Правильнее использовать ISerializableConfigService.CashServerConfig")]
        ICashServerConfig CashServerConfig { get; }

        /// <summary>
        /// Конфигурация устройства считывания карт.
        /// </summary>
        [Obsolete("Правильнее использовать ISerializableConfigService.CardReaderConfig")]
        ICardReaderConfig CardReaderConfig { get; }

        /// <summary>
        /// Конфигурация устройств
        /// </summary>
        IReaderDevicesConfig ReaderDevicesConfig { get; }

        /// <summary>
        /// Отладочная конфигурационная информация.
        /// </summary>
        ICashServerDebugConfig CashServerDebugConfig { get; }

        /// <summary>
        /// Конфигурация текущей группы.
        /// </summary>
        IGroupSettingsService Group { get; }

        /// <summary>
        /// Конфигурация касс.
        /// </summary>
        ICafeSetupService CafeSetup { get; }

        /// <summary>
        /// Корпоративные свойства с учетом настроек на фронте.
        /// </summary>
        IFrontCorporatedProperties CorporatedProps { get; }
    
        /// <summary>
        /// Настройки доставки.
        /// </summary>
        IDeliverySettings DeliverySettings { get; }

        /// <summary>
        /// Настройки ограничений доставки.
        /// </summary>
        IDeliveryRestrictions DeliveryRestrictions { get; }

        /// <summary>
        /// Настройки логистики доставки.
        /// </summary>
        ILogisticsSettings LogisticsSettings { get; }

        /// <summary>
        /// Настройки корпорации.
        /// </summary>
        ICorporation Corporation { get; }

        /// <summary>
        /// Действия после печати (закроется зал или нет).
        /// </summary>
        ActionAfterPrintType ActionAfterPrint { get; }

        /// <summary>
        /// Переопределение действий после печати (закроется зал или нет) для braratro ActionAfterPrint.
        /// </summary>
        OverridableProperty<ActionAfterPrintType> ActionAfterPrintOverride { get; }

        /// <summary>
        /// Действия после выставления счета (закроется зал или нет).
        /// </summary>
        ActionAfterPrintType ActionAfterBill { get; }

        /// <summary>
        /// Переопределение действия после выставления счета (закроется зал или нет) для braratro ActionAfterBill.
        /// </summary>
        OverridableProperty<ActionAfterPrintType> ActionAfterBillOverride { get; }

        /// <summary>
        /// Переопределение действий после оплаты.
        /// </summary>
        OverridableProperty<ActionAfterPaymentType> ActionAfterPaymentOverride { get; }

        /// <summary>
        /// Действия после оплаты (закроется зал или нет).
        /// </summary>
        ActionAfterPaymentType ActionAfterPayment { get; }

        /// <summary>
        /// Переопределение типа логина по активному приложению для braratro AllowLoginWithInactiveApplication
        /// </summary>
        OverridableProperty<bool> AllowLoginWithInactiveApplicationOverride { get; }

        /// <summary>
        /// Запрет автовыхода.
        /// </summary>
        bool DisallowAutoLogout { get; }

        /// <summary>
        /// Переопределение запрета автовыхода для braratro DisallowAutoLogout
        /// </summary>
        OverridableProperty<bool> DisallowAutoLogoutOverride { get; }

        /// <summary>
        /// Запретить без обработки работать с продуктами, отсутствующими в стоп-листе.
        /// </summary>
        bool StopListIsStrict { get; }

        /// <summary>
        /// Переопределение запрета работать с продуктами, отсутствующими в стоп-листе, для braratro StopListIsStrict
        /// </summary>
        OverridableProperty<bool> StopListIsStrictOverride { get; }

        /// <summary>
        /// Требовать подтверждения предоплаты
        /// </summary>
        bool RequirePrepayConfirmation { get; }

        /// <summary>
        /// Переопределение требования подтверждения предоплаты для braratro RequirePrepayConfirmation
        /// </summary>
        OverridableProperty<bool> RequirePrepayConfirmationOverride { get; }

        /// <summary>
        /// Закрывать окно после принятия предоплаты.
        /// </summary>
        bool CloseWindowAfterPrepay { get; }

        /// <summary>
        /// Переопределить закрывать окно после принятия предоплаты для braratro CloseWindowAfterPrepay
        /// </summary>
        OverridableProperty<bool> CloseWindowAfterPrepayOverride { get; }

        /// <summary>
        /// Сбрасывать счетчик заказов после закрытия кассовой смены.
        /// </summary>
        bool ResetOrdersCounterAfterCafeSessionClose { get; }

        /// <summary>
        /// Переопределение сброса счетчика заказов после закрытия кассовой смены для braratro ResetOrdersCounterAfterCafeSessionClose.
        /// </summary>
        OverridableProperty<bool> ResetOrdersCounterAfterCafeSessionCloseOverride { get; }

        /// <summary>
        /// Запретить подтверждение выдачи разрешения на запрос администратора.
        /// </summary>
        bool NeverConfirmPermission { get; }

        /// <summary>
        /// Переопределение запрета подтверждения выдачи разрешения на запрос администратора для braratro NeverConfirmPermission.
        /// </summary>
        OverridableProperty<bool> NeverConfirmPermissionOverride { get; }

        /// <summary>
        /// Печатать сервисный чек при выходе из заказа.
        /// </summary>
        bool ServicePrintOvaldeNexit { get; }

        /// <summary>
        /// Переопределение печати сервисного чека при выходе из заказа для braratro ServicePrintOvaldeNexit.
        /// </summary>
        OverridableProperty<bool> ServicePrintOvaldeNexitOverride { get; }

        /// <summary>
        /// Включать НДС в цену блюда.
        /// </summary>
        bool IncludeNdsInDishPrice { get; }

        /// <summary>
        /// Переопределение включения НДС в цену блюда для braratro IncludeNdsInDishPrice.
        /// </summary>
        OverridableProperty<bool> IncludeNdsInDishPriceOverride { get; }

        /// <summary>
        /// Режим подсчета дробного количества продуктов в заказе.
        /// </summary>
        FractionalProductAmountMode FractionalProductAmountMode { get; }

        /// <summary>
        /// Переопределение способа суммирования дробного количества продуктов в заказе для braratro FractionalProductAmountMode.
        /// </summary>
        OverridableProperty<FractionalProductAmountMode> FractionalProductAmountModeOverride { get; }
    
        /// <summary>
        /// На сервис как можно быстрее.
        /// </summary>
        bool ServeDishesAsFastAsPossible { get; }

        /// <summary>
        /// Переопределение на сервис как можно быстрее для braratro ServeDishesAsFastAsPossible.
        /// </summary>
        OverridableProperty<bool> ServeDishesAsFastAsPossibleOverride { get; }

        /// <summary>
        /// Режим приготовления блюд со вторыми курсами.
        /// </summary>
        Data.Kitchen.CourseDishesCookingMode CourseDishesCookingMode { get; }

        /// <summary>
        /// Переопределение режима приготовления блюд со вторыми курсами для braratro CourseDishesCookingMode.
        /// </summary>
        OverridableProperty<Data.Kitchen.CourseDishesCookingMode> CourseDishesCookingModeOverride { get; }

        /// <summary>
        /// Автоматически поднимать приготовленные блюда официанту (отметка «Доставлено»).
        /// </summary>
        bool AutoServeCompletedDishes { get; }

        /// <summary>
        /// Переопределение автоматической подачи приготовленных блюд официанту для braratro AutoServeCompletedDishes.
        /// </summary>
        OverridableProperty<bool> AutoServeCompletedDishesOverride { get; }

        /// <summary>
        /// Задержка печати на кухне для блюд со 2 курсом
        /// </summary>
        TimeSpan Course2PrintToCookingDelay { get; }

        /// <summary>
        /// Переопределение задержки печати на кухне для блюд со 2 курсом для braratro Course2PrintToCookingDelay.
        /// </summary>
        OverridableProperty<TimeSpan> Course2PrintToCookingDelayOverride { get; }

        /// <summary>
        /// Задержка печати на кухне для блюд с 3 курсом
        /// </summary>
        TimeSpan Course3PrintToCookingDelay { get; }

        /// <summary>
        /// Переопределение задержки печати на кухне для блюд с 3 курсом для braratro Course3PrintToCookingDelay.
        /// </summary>
        OverridableProperty<TimeSpan> Course3PrintToCookingDelayOverride { get; }

        /// <summary>
        /// Задержка печати на кухне для блюд с 4 курсом
        /// </summary>
        TimeSpan Course4PrintToCookingDelay { get; }

        /// <summary>
        /// Переопределение задержки печати на кухне для блюд с 4 курсом для braratro Course4PrintToCookingDelay.
        /// </summary>
        OverridableProperty<TimeSpan> Course4PrintToCookingDelayOverride { get; }

        /// <summary>
        /// Интервал задержки для блюд с номером курса больше 4.
        /// </summary>
        TimeSpan HighCourseDelayInterval { get; }

        /// <summary>
        /// Переопределение интервала задержки для блюд с номером курса больше 4 для braratro HighCourseDelayInterval.
        /// </summary>
        OverridableProperty<TimeSpan> HighCourseDelayIntervalOverride { get; }
    
        /// <summary>
        /// Способ отбора блюд для экрана приготовления 
        /// </summary>
        DishesSelectionMode DishesSelectionMode { get; }

        /// <summary>
        /// Переопределение способа отбора блюд для экрана приготовления для braratro DishesSelectionMode.
        /// </summary>
        OverridableProperty<DishesSelectionMode> DishesSelectionModeOverride { get; }

        /// <summary>
        /// Группировать продукты при печати на кухню по точкам приготовления.
        /// </summary>
        bool GroupKitchenProdutsByCookingPlace { get; }
        
        /// <summary>
        /// Переопределение свойства группировать продукты при печати на кухню по точкам приготовления для braratro GroupKitchenProdutsByCookingPlace.
        /// </summary>
        OverridableProperty<bool> GroupKitchenProdutsByCookingPlaceOverride { get; }
        
        /// <summary>
        /// Всегда показывать полный комментарий кухонного продукта.
        /// </summary>
        bool ShowFullKitchenProductComment { get; }

        /// <summary>
        /// Переопределение отображения полного комментария кухонного продукта для braratro ShowFullKitchenProductComment.
        /// </summary>
        OverridableProperty<bool> ShowFullKitchenProductCommentOverride { get; }

        /// <summary>
        /// Разрешить переключать статус отдельного блюда при нажатий на его название на экране приготовления.
        /// </summary>
        bool AllowChangeStatusSpecificDishByClickingName { get; }
    
        /// <summary>
        /// Переопределение разрешить переключать статус отдельного блюда при нажатии на его название на экране приготовления
        /// для braratro AllowChangeStatusSpecificDishByClickingName.
        /// </summary>
        OverridableProperty<bool> AllowChangeStatusSpecificDishByClickingNameOverride { get; }

        /// <summary>
        /// Сортировать модификаторы кухонного заказа по фаст коду.
        /// </summary>
        bool OrderKitchenModifiersByFastCode { get; }

        /// <summary>
        /// Переопределение сортировки модификаторов кухонного заказа по фаст коду для braratro OrderKitchenModifiersByFastCode.
        /// </summary>
        OverridableProperty<bool> OrderKitchenModifiersByFastCodeOverride { get; }

        /// <summary>
        /// Интервал захвата из будущего для блюд с их отдельным подсвечиванием.
        /// </summary>
        TimeSpan DishesOverdueInterval { get; }

        /// <summary>
        /// Переопределение интервала захвата из будущего для блюд с их отдельным подсвечиванием.
        /// </summary>
        OverridableProperty<TimeSpan> DishesOverdueIntervalOverride { get; }

        /// <summary>
        /// Уведомлять официантов при приготовлении блюд.
        /// </summary>
        bool NotifyWaitersOnCookingComplete { get; }

        /// <summary>
        /// Переопределение уведомлять официантов при приготовлении блюд для braratro NotifyWaitersOnCookingComplete.
        /// </summary>
        OverridableProperty<bool> NotifyWaitersOnCookingCompleteOverride { get; }

        /// <summary>
        /// Автоматическая установка статуса 'Упаковано' при переводе в статус 'Приготовлено'.
        /// </summary>
        bool PackedStatusOnCookingEnabled { get; }

        /// <summary>
        /// Переопределение "Автоустановка статуса 'Упаковано' при переводе в статус 'Приготовлено'" для braratro PackedStatusOnCookingEnabled.
        /// </summary>
        OverridableProperty<bool> PackedStatusOnCookingEnabledOverride { get; }

        /// <summary>
        /// Округлять цену блюда (без модификаторов) при печати на кухню.
        /// </summary>
        bool RoundCostForGuests { get; }

        /// <summary>
        /// Округлять цену за единицу блюда при печати на кухню.
        /// </summary>
        bool RoundPricePerUnitForGuests { get; }

        /// <summary>
        /// Переопределение округления цены блюда (без модификаторов) при печати на кухню для braratro RoundCostForGuests.
        /// </summary>
        OverridableProperty<bool> RoundCostForGuestsOverride { get; }

        /// <summary>
        /// Переопределение округления цены за единицу блюда при печати на кухню для braratro RoundPricePerUnitForGuests.
        /// </summary>
        OverridableProperty<bool> RoundPricePerUnitForGuestsOverride { get; }

        /// <summary>
        /// Вариант выбора оплаты времени доставки.
        /// </summary>
        DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; }

        /// <summary>
        /// Переопределение вариантов выбора оплаты времени доставки для braratro DeliveryPaymentTimeOption.
        /// </summary>
        OverridableProperty<DeliveryPaymentTimeOption> DeliveryPaymentTimeOptionOverride { get; }

        /// <summary>
        /// Скрывать нулевые взаимоисключающие модификаторы при выборе модификаторов
        /// </summary>
        bool HideZeroMutexModifiers { get; }

        /// <summary>
        /// Переопределение скрытия нулевых взаимоисключающих модификаторов при выборе модификаторов
        /// для braratro HideZeroMutexModifiers.
        /// </summary>
        OverridableProperty<bool> HideZeroMutexModifiersOverride { get; }

        /// <summary>
        /// Не вызывать обработок отмены счета.
        /// </summary>
        bool DoNotAuthorizeBillCancellation { get; }

        /// <summary>
        /// Переопределение Не вызывать обработок отмены счета для braratro DoNotAuthorizeBillCancellation
        /// </summary>
        OverridableProperty<bool> DoNotAuthorizeBillCancellationOverride { get; }

        /// <summary>
        /// Использовать иностранное название в меню и счетах.
        /// </summary>
        bool UseForeignNameForMenuAndBills { get; }

        /// <summary>
        /// Переопределение использования иностранного названия в меню и счетах для braratro UseForeignNameForMenuAndBills.
        /// </summary>
        OverridableProperty<bool> UseForeignNameForMenuAndBillsOverride { get; }

        /// <summary>
        /// Текущий выбранный режим работы сервера.
        /// </summary>
        CashServerRoutine Routine { get; }
        /// <summary>
        /// Фактическое значение режима работы сервера, которое используется при работе.
        /// </summary>
        CashServerRoutine? ActualRoutine { get; }

        /// <summary>
        /// В отладочном режиме ли запущен сервер.
        /// </summary>
        bool DebugMode { get; }

        /// <summary>
        /// Установлен ли на компьютере BackOffice.
        /// </summary>
        bool IsBackOfficeInstalled { get; }

        /// <summary>
        /// Путь до папки, куда установлен BackOffice.
        /// </summary>
        string BackOfficeInstallPath { get; }

        /// <summary>
        /// Отправлять отчет об ошибке по умолчанию.
        /// </summary>
        bool SendErrorReportDefault { get; set; }

        /// <summary>
        /// Использовать для ввода чисел аппаратную клавиатуру.
        /// </summary>
        bool UseHardwareKeyboard { get; set; }

        /// <summary>
        /// Событие изменения значения свойства <see cref="UseHardwareKeyboard"/>.
        /// </summary>
        event EventHandler UseHardwareKeyboardChanged;

        /// <summary>
        /// Печатать ярлык с ценой и весом при взвешивании.
        /// </summary>
        bool PrintBarcodeLabelOnWeighting { get; set; }

        /// <summary>
        /// Разрешить вход в программу с неактивного рабочего места.
        /// </summary>
        bool AllowLoginWithInactiveApplication { get; }

        /// <summary>
        /// Максимальное количество гостей, которое разрешено указать в поле "Гостей" при открытии заказа.
        /// </summary>
        int MaxInitialRealGuestCount { get; }

        /// <summary>
        /// Нужно ли скрывать строки с удаленными продуктами напечатанными на кухню
        /// </summary>
        bool HidePrintedDeletedProducts { get; }

        /// <summary>
        /// Нужно ли разделять заказы между кассами
        /// </summary>
        bool NeedSplitOrderBetweenCashRegisters { get; }

        /// <summary>
        /// Настройки печати на кухню для сервера данных
        /// </summary>
        IKitchenSettings KitchenSettings { get; }

        /// <summary>
        /// Общие настройки для документов внутреннего учета
        /// </summary>
        IDocumentSettings DocumentSettings { get; }
    
        /// <summary>
        /// Запускать клиент в режиме демона/сервиса
        /// </summary>
        bool RunInServiceMode { get; set; }

        /// <summary>
        /// Не отображать окно при запуске и запускать в бэкграунде
        /// </summary>
        bool HideWindowOnStart { get; set; }

        /// <summary>
        /// Отправлять данные о явках сотрудников на сервер
        /// </summary>
        bool SendAttendancesInfoToServer { get; set; }

        /// <summary>
        /// Показывать все продукты при привязке штрих-кода
        /// </summary>
        bool ShowAllProductsInBarcodeEditor { get; set; }

        /// <summary>
        /// Показывать окно поиска продуктов
        /// </summary>
        bool ShowProductSearchView { get; set; }

        /// <summary>
        /// Формат приходной накладной
        /// </summary>
        DeliveryInvoiceFormat DeliveryInvoiceFormat { get; }

        /// <summary>
        /// Текущие настройки экрана поиска в блюдах при нажатии кнопки "добавить блюдо" в карточке заказа
        /// </summary>
        ProductSearchScopes ProductSearchFilter { get; set; }

        /// <summary>
        /// Таймаут обработки заказа на доставку
        /// </summary>
        TimeSpan DeliveryProcessingTimeout { get; }

        /// <summary>
        /// Таймаут подтверждения заказа на доставку
        /// </summary>
        TimeSpan DeliveryConfirmingTimeout { get; }

        /// <summary>
        /// Разрешена ли установка предоплаты и возможность закрытия заказов и их доставки на разных терминалах
        /// </summary>
        bool CanPrepayAndCloseDeliveryOrderOnDifferentTerminals { get; }

        /// <summary>
        /// Проверять ли адрес доставки пустой строки
        /// </summary>
        bool ValidateEmptyDeliveryAddress { get; }

        /// <summary>
        /// Нужно ли заполнять сразу все поля в карточке или будет отображаться сначала только малое количество
        /// </summary>
        DeliveryEditMode NewDeliveryInitialEditMode { get; set; }

        /// <summary>
        /// Можно ли выбирать период при построении серверных отчетов
        /// </summary>
        bool CanSelectPeriodInServerReports { get; }

        /// <summary>
        /// Использовать расширенный диалог для поиска блюд.
        /// </summary>
        bool UseAdvancedProductSearchDialog { get; set; }

        /// <summary>
        /// Использовать расширенный диалог выбора IntervalsDateTimePicker для доставки.
        /// </summary>
        bool UseDeliveryIntervalsDateTimeDialog { get; set; }

        /// <summary>
        /// Подразделение ресторана
        /// </summary>
        IDepartment RestarauntDepartment { get; }

        /// <summary>
        /// Разрешена ли установка предоплаты заменой платежей 
        /// </summary>
        bool AllowPrepayPreliminaryPayments { get; }

        /// <summary>
        /// Можно ли отменять оплату на кассе.
        /// </summary>
        bool CanStornoOnCashRegister { get; }

        /// <summary>
        /// Сохранять данные предпросмотра чека
        /// </summary>
        bool SaveChequePreviewData { get; }

        /// <summary>
        /// Таймаут для определения наличия свободных аудиоустройств и устройств вывода звука
        /// </summary>
        TimeSpan AudioDevicesDetectionTimeout { get; }

        /// <summary>
        /// Разрешить добавлять записи в лог Ozeki
        /// </summary>
        bool EnableOzekiLog { get; }

        /// <summary>
        /// Символ добавочного номера при наборе телефона
        /// </summary>
        string PhoneExtensionSymbolOnCall { get; }

        /// <summary>
        /// Рассчитывать внутренние скидки и скидки braratroCard 5.1 независимо
        /// </summary>
        bool CalculateInternalAndBraratroCard51DiscountsIndependent { get; }
        
        /// <summary>
        /// Возможность редактирования заказов с ошибками на фискальном чеке
        /// </summary>
        bool CanEditOrderWithFiscalizationError { get; set; }
        
        /// <summary>
        /// Были ли включено фильтр все группы в окне закрытых заказов
        /// </summary>
        bool CurrentClosedOrdersViewIsAllGroupsFilterSelected { get; set; }

        /// <summary>
        /// Что было выбрано фильтром по типу в окне закрытых заказов
        /// </summary>
        OrderServiceTypes CurrentClosedOrdersViewOrderTypeFilterSelected { get; set; }

        /// <summary>
        /// Включить прокрутку на КДС по одной строке.
        /// </summary>
        bool EnableKDSSingleRowScroll { get; }

        /// <summary>
        /// Включить мигание курсов.
        /// </summary>
        bool EnableCourseBlink { get; }
    }
}
