using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CustomSettings;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	/// <summary>
	/// Editing model for one fiscal register. Besides the stored settings it exposes the combo box
	/// sources and a visible or enabled flag per control, so the form reads layout from the model.
	/// It is disposable and must be disposed when the editor closes.
	/// </summary>
	public interface ICashRegisterEditModel : IDisposable, IDeviceItemModel
	{
		/// <summary>
		/// Название ФР
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Запускать при старте приложения
		/// </summary>
		bool Autorun { get; set; }

		/// <summary>
		/// Редактируемый ФР
		/// </summary>
		CashRegister Device { get; }

		/// <summary>
		/// Список кастомных настроек
		/// </summary>
		List<CustomSetting> CustomSettings { get; set; }

		/// <summary>
		/// Источник для заполнения комбобокса типов оплаты
		/// </summary>
		IList<PaymentTypeWithRegister> PaymentTypeDataSourceItems { get; set; }

		/// <summary>
		/// Источник для заполнения комбобокса налоговых категорий
		/// </summary>
		IList<TaxWithRegister> TaxCategoryDataSourceItems { get; set; }

		/// <summary>
		/// Привязка к типам оплаты
		/// </summary>
		IList<PaymentTypeRegister> PaymentTypeRegisters { get; }

		/// <summary>
		/// Привязка к налоговым категориям
		/// </summary>
		IList<FiscalRegisterTaxItem> TaxCategoryRegisters { get; }

		/// <summary>
		/// Тип подключения
		/// </summary>
		CashRegisterSettingsType SettingsType { get; set; }

		/// <summary>
		/// КАССОВОЕ оборудование – COM/USB
		/// </summary>
		CashRegisterPortType PortType { get; set; }

		/// <summary>
		/// КАССОВОЕ оборудование – COM/USB → Порт подключения
		/// </summary>
		int PortNumber { get; set; }

		/// <summary>
		/// Бод-рейт
		/// </summary>
		int BaudRate { get; set; }

		/// <summary>
		/// КАССОВОЕ оборудование – TCP/IP (ККМ находится в локальной сети) → IP-адрес ККМ
		/// КАССОВОЕ оборудование –TCP/IP через фискальный модуль УМК (ККМ удалённая) – адрес УМК
		/// </summary>
		string HostAddress { get; set; }

		/// <summary>
		/// КАССОВОЕ оборудование – TCP/IP, TCP/IP через УМК (ККМ удалённая) → Порт
		/// </summary>
		int HostPort { get; set; }

		/// <summary>
		/// Имя OPOS драйвера
		/// </summary>
		string OposName { get; set; }

		/// <summary>
		/// Номер кассового оборудования, на котором работает драйвер (Настраивается только из front)
		/// </summary>
		int CashNumber { get; set; }

		/// <summary>
		/// Версия ОФД
		/// </summary>
		OfdVersion OfdVersion { get; set; }

		/// <summary>
		/// Модель ККМ
		/// </summary>
		CashRegisterModelInfo ModelInfo { get; set; }

		/// <summary>
		/// Настройки денежного ящика
		/// </summary>
		CashDrawerOptions CashDrawerOptions { get; set; }

		/// <summary>
		/// Печатать полный кассовый чек
		/// </summary>
		bool PrintFullCheque { get; set; }

		/// <summary>
		/// Печатать НДС в чеке
		/// </summary>
		bool PrintVat { get; set; }

		/// <summary>
		/// Печатать номер заказа
		/// </summary>
		bool PrintOrderNumber { get; set; }

		/// <summary>
		/// Фискализировать накладной
		/// </summary>
		bool SlipDocument { get; set; }

		/// <summary>
		/// Пароль Кассира
		/// </summary>
		string Password { get; set; }

		/// <summary>
		/// Подключен дисплей покупателя
		/// </summary>
		bool CustomerDisplay { get; set; }

		/// <summary>
		/// Фраза выводимая покупателю когда не ожидается покупка
		/// </summary>
		string CustomerDisplayIdleText { get; set; }

		/// <summary>
		/// Количество символов в строке дисплея покупателя
		/// </summary>
		int CustomerDisplayChars { get; set; }

		/// <summary>
		/// Количество строк на дисплее покупателя
		/// </summary>
		int CustomerDisplayRows { get; set; }

		/// <summary>
		/// Количество символов в строке чека
		/// </summary>
		int ChequeTextChars { get; set; }

		/// <summary>
		/// Минимальное допустимое значение для ChequeTextChars
		/// </summary>
		int ChequeTextCharsMinValue { get; set; }

		/// <summary>
		/// Максимальное допустимое значение для ChequeTextChars
		/// </summary>
		int ChequeTextCharsMaxValue { get; set; }

		/// <summary>
		/// Параметры печати в чеке
		/// </summary>
		int ChequeTextAttributes { get; set; }

		/// <summary>
		/// Печатать сдачу
		/// </summary>
		bool ChequeTextPrintChange { get; set; }

		/// <summary>
		/// Параметры закрытия смены
		/// </summary>
		CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }

		/// <summary>
		/// Адрес доставки
		/// </summary>
		string PickupDeliveryAddress { get; set; }

		/// <summary>
		/// Место расчета
		/// </summary>
		string PickupDeliveryPlace { get; set; }

		/// <summary>
		/// Где указывать адрес доставки курьером
		/// </summary>
		CourierSettlementType CourierSettlementAddress { get; set; }

		/// <summary>
		/// Где указывать место расчета курьером
		/// </summary>
		CourierSettlementType CourierSettlementPlace { get; set; }

		/// <summary>
		/// Печатать ресторанный чек на ленте
		/// </summary>
		RestaurantPrintOption RestaurantPrintOption { get; set; }

		/// <summary>
		/// Управление размыкателем денежного ящика: CashDrawer1 или CashDrawer2.
		/// </summary>
		CashDrawerCrPort CashDrawerCrPort { get; set; }

		/// <summary>
		/// Управление размыкателем денежного ящика через COM порт: COM1 или COM2 или COM3 или COM4.
		/// </summary>
		int CashDrawerComPort { get; set; }

		/// <summary>
		/// Управление размыкателем денежного ящика: 0 или 1 (Драйвер Атол 7.0).
		/// </summary>
		int CashDrawer { get; set; }

		/// <summary>
		/// Запрещать открытие при открытом ящике (Драйвер Атол 7.0).
		/// </summary>
		bool CashDrawerDenyIfOpen { get; set; }

		/// <summary>
		/// Кодовая страница
		/// </summary>
		string CodePage { get; set; }

		/// <summary>
		/// Идентификатор кассы предоплаты
		/// </summary>
		string PrepayRegisterId { get; set; }

		/// <summary>
		/// Система налогообложения
		/// </summary>
		TaxationSystem TaxationSystem { get; set; }

		/// <summary>
		/// Схема выгрузки чеков
		/// </summary>
		UploadScheme UploadScheme { get; set; }

		/// <summary>
		/// Доступные версии ОФД
		/// </summary>
		IReadOnlyList<OfdVersion> OfdAvailableVersions { get; set; }

		/// <summary>
		/// Cписок возможных объектов модели ККМ
		/// </summary>
		IReadOnlyList<CashRegisterModelInfo> Models { get; set; }

		/// <summary>
		/// Cписок возможных типов денежного ящика 
		/// </summary>
		IReadOnlyList<CashDrawerOptions> CashDrawerOptionsMap { get; set; }

		/// <summary>
		/// Список денежных ящиков
		/// </summary>
		ObservableCollection<CashDrawerHolder> CashDrawers { get; set; }

		/// <summary>
		/// Видимость контрола: КАССОВОЕ оборудование – COM/USB
		/// </summary>
		bool PortTypeVisible { get; set; }

		/// <summary>
		/// Активность контрола: СOM
		/// </summary>
		bool PortTypeComEnabled { get; set; }

		/// <summary>
		/// Активность контрола: TCP/IP
		/// </summary>
		bool PortTypeTcpipEnabled { get; set; }

		/// <summary>
		/// Видимость контрола: КАССОВОЕ оборудование – COM/USB → Порт подключения
		/// </summary>
		bool PortNumberVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Бод-рейт
		/// </summary>
		bool BaudRateVisible { get; set; }

		/// <summary>
		/// Видимость контрола: КАССОВОЕ оборудование – TCP/IP (ККМ находится в локальной сети) → IP-адрес ККМ
		/// КАССОВОЕ оборудование –TCP/IP через фискальный модуль УМК (ККМ удалённая) – адрес УМК
		/// </summary>
		bool HostAddressVisible { get; set; }

		/// <summary>
		/// Видимость контрола: КАССОВОЕ оборудование – TCP/IP, TCP/IP через УМК (ККМ удалённая) → Порт
		/// </summary>
		bool HostPortVisible { get; set; }

		/// <summary>
		/// Видимость контрола: OPOS драйвер
		/// </summary>
		bool OposNameVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Номер кассового оборудования
		/// </summary>
		bool CashNumberVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Версия ОФД
		/// </summary>
		bool OfdVersionVisible { get; set; }

		/// <summary>
		/// Активность контрола: Версия ОФД
		/// </summary>
		bool OfdVersionEnabled { get; set; }

		/// <summary>
		/// Видимость контрола: Печатать полный кассовый чек
		/// </summary>
		bool PrintFullChequeVisible { get; set; }

		/// <summary>
		/// Активность контрола: Печатать полный кассовый чек
		/// </summary>
		bool PrintFullChequeEnabled { get; set; }

		/// <summary>
		/// Видимость контрола: Печатать НДС в чеке
		/// </summary>
		bool PrintVatVisible { get; set; }

		/// <summary>
		/// Активность контрола: Печатать НДС в чеке
		/// </summary>
		bool PrintVatEnabled { get; set; }

		/// <summary>
		/// Видимость контрола: Печатать номер заказа
		/// </summary>
		bool PrintOrderNumberVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Фискализировать накладную
		/// </summary>
		bool SlipDocumentVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Наименование модели ККМ
		/// </summary>
		bool ModelNameVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Пароль Кассира
		/// </summary>
		bool PasswordVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Количество символов в строке чека
		/// </summary>
		bool ChequeTextCharsVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Параметры печати в чеке
		/// </summary>
		bool ChequeTextAttributesVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Настройки денежного ящика
		/// </summary>
		bool CashDrawerOptionsVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Управление размыкателем денежного ящика
		/// </summary>
		bool CashDrawerCrPortVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Печатать ресторанный чек на ленте
		/// </summary>
		bool RestaurantPrintOptionVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Идентификатор кассы предоплаты
		/// </summary>
		bool PrepayRegisterIdVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Управление размыкателем денежного ящика через COM порт
		/// </summary>
		bool CashDrawerComPortVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Печатать сдачу
		/// </summary>
		bool ChequeTextPrintChangeVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Подключен дисплей покупателя
		/// </summary>
		bool CustomerDisplayVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Кодовая страница
		/// </summary>
		bool CodePageVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Система налогообложения
		/// </summary>
		bool TaxationSystemVisible { get; set; }

		/// <summary>
		/// Видимость контрола: Схема выгрузки чеков
		/// </summary>
		bool UploadSchemeVisible { get; set; }

		/// <summary>
		/// Видимость контрола: удаление ФР
		/// </summary>
		bool RemoveButtonVisible { get; set; }

		/// <summary>
		/// Видимость контрола: поменять модель ККМ
		/// </summary>
		bool ChangeModelVisible { get; set; }

		/// <summary>
		/// Валидное имя
		/// </summary>
		bool IsValidName { get; }

		/// <summary>
		/// Валидный адрес хоста
		/// </summary>
		bool IsValidHostAddress { get; }

		/// <summary>
		/// Валидный номер кассы
		/// </summary>
		bool IsValidCashNumber { get; }

		/// <summary>
		/// Валидный ФР
		/// </summary>
		bool IsValidInput { get; }

		/// <summary>
		/// Сохранить ФР
		/// </summary>
		void Save();
	}
}
