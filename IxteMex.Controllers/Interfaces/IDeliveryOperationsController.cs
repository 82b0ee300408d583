using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Controllers.Interfaces
{
	/// <summary>
	/// Контроллер операций со службой курьеров.
	/// </summary>
	public interface IDeliveryOperationsController
	{
		/// <summary>
		/// Создать доставку и перейти к ней.
		/// </summary>
		/// <param name="search">Строка, по которой будет произведен поиск клиента для доставки.</param>
		/// <param name="defaultDeliveryTime">Время доставки по умолчанию.</param>
		/// <param name="allowSearch">Разрешен ли поиск и диалог выбора клиента.</param>
		/// <param name="isSelfService">Самообслуживание?</param>
		void CreateDeliveryAndNavigateToIt(string search, DateTime? defaultDeliveryTime = null, bool allowSearch = true, bool? isSelfService = null);

		/// <summary>
		/// Создать доставку для данного клиента и перейти к ней.
		/// </summary>
		/// <param name="customer">Клиент для доставки.</param>
		/// <param name="defaultDeliveryTime">Время доставки по умолчанию.</param>
		/// <param name="searchString">Строка, по которой производили поиск клиента.</param>
		/// <param name="isSelfService">Самообслуживание?</param>
		void CreateDeliveryAndNavigateToIt(ICustomerEntity customer, DateTime? defaultDeliveryTime = null, string searchString = null, bool? isSelfService = null);

		/// <summary>
		/// Отредактировать данную доставку.
		/// </summary>
		/// <param name="infoModel">Доставка для редактирования.</param>
		/// <param name="fastClose">Флаг, указывающий на быстрое открытие и закрытие доставки, как в кофейне.</param>
		void EditDelivery(IDeliveryInfoModel infoModel, bool fastClose = false);

		/// <summary>
		/// Подтвердить доставку.
		/// </summary>
		/// <param name="delivery">Доставка для подтверждения.</param>
		/// <returns>Если подтверждение прошло успешно, возвращает true.</returns>
		bool ConfirmDelivery(IDeliveryModel delivery);

		/// <summary>
		/// Снять подтверждение доставки.
		/// </summary>
		/// <param name="delivery">Доставка для снятия подтверждения.</param>
		/// <returns>Если операция прошла успешно, возвращает true.</returns>
		bool UnconfirmDelivery(IDeliveryModel delivery);

		/// <summary>
		/// Доставить доставку.
		/// </summary>
		/// <param name="delivery">Доставка для доставки.</param>
		/// <returns>Если доставка прошла успешно, возвращает true.</returns>
		bool DeliverDelivery(IDeliveryModel delivery);

		/// <summary>
		/// Отменить доставку. Переводит доставку из состояния 'Доставлена' обратно в 'Отправлена'.
		/// </summary>
		/// <param name="delivery">Доставка для отмены доставки.</param>
		/// <param name="showConfirmation">Спрашивать ли подверждение перед отменой доставки.</param>
		void CancelDeliverDelivery(IDeliveryModel delivery, bool showConfirmation);

		/// <summary>
		/// Вернуть доставку из состояния "Оплачена" в состояние "Доставлена".
		/// </summary>
		/// <param name="delivery">Оплаченная доставка.</param>
		/// <param name="showConfirmation">Спрашивать ли подверждение перед отменой оплаты доставки.</param>
		void CancelCloseDelivery(IDeliveryModel delivery, bool showConfirmation);

		/// <summary>
		/// Отменить доставку. Переводит доставку из состояния 'Отправлена' обратно в 'Подтверждена'.
		/// </summary>
		/// <param name="delivery">Доставка для отмены отправки доставки.</param>
		/// <param name="showConfirmation">Спрашивать ли подверждение перед отменой доставки.</param>
		/// <param name="token">для определения права работника на отмену доставки</param>
		void CancelSendDelivery(IDeliveryModel delivery, bool showConfirmation, ILockedObjectsToken token);

		/// <summary>
		/// Выставить счет за заказ доставки.
		/// Если доставка будет закрыта успешно, то она будет переведена в раздел "закрытые",
		/// а данные о выставлении счета будут предоставлены в качестве возвращаемого значения.
		/// </summary>
		/// <param name="delivery">Доставка, для которой выставляется счет.</param>
		/// <param name="externalCashDrawer">Внешний ящик для продолжения работы с заказом.
		/// Если null - будет использован ящик по умолчанию.</param>
		/// <returns>Если произошла ошибка - false. Иначе true.</returns>
		bool CloseDelivery(IDeliveryModel delivery, ICashDrawer externalCashDrawer);

		/// <summary>
		/// Prints the delivery bill; the token identifies the employee the operation is checked
		/// against.
		/// </summary>
		void PrintDeliveryBill(IDeliveryModel delivery, ILockedObjectsToken token);

		/// <summary>
		/// Спросит, нужно ли выбрать курьера для доставки и выберет, если нужно, отменит отправку заказа, если курьер не выбран.
		/// </summary>
		/// <param name="delivery">Доставка, которая отправляется.</param>
		/// <param name="token">Токен с данными разблокировщика человека, выполняющего объединение</param>
		/// <param name="isCheckPermission">Спрашивать разрешения на укзазания курьера или нет (при нажатии на курьера, чтобы не спрашивать разрешения на операцию)</param>
		/// <returns>Требуется ли отменить операцию? true - требуется</returns>
		bool DeliverySelectCourier(IDeliveryModel delivery, ILockedObjectsToken token, bool isCheckPermission = true);

		/// <summary>
		/// Спросит, нужно ли напечатать счет и сделает это, если согласится.
		/// В случае печати также спросит, нужно ли с собой или без.
		/// </summary>
		/// <param name="order">Доставка, по которой нужно напечатать счет.</param>
		/// <param name="token">Токен с данными разблокировщика человека, выполняющего объединение</param>
		void AutomaticallyPrintDeliveryBillIfNeed(IDeliveryModel order, ILockedObjectsToken token);

		/// <summary>
		/// Печатает счет доставки согласно настройкам или спрашивая, если нужно.
		/// </summary>
		/// <param name="orderBuilder">Доставка, которую необходимо показать.</param>
		/// <param name="token">Токен с данными разблокировщика человека, выполняющего объединение.</param> 
		/// <param name="user">Пользователь, кем будет открыта кассовая смена, если она закрыта,
		/// необходима для печати.</param>
		void AutomaticallyPrintDeliveryBill(IDeliveryOrderBuilder orderBuilder, ILockedObjectsToken token, IUser user = null);

		/// <summary>
		/// Отправить доставку с закрытым заказом.
		/// </summary>
		/// <param name="delivery">Доставка, которая отправляется.</param>
		/// <param name="token">Токен с данными разблокировщика человека, выполняющего объединение</param>
		/// <returns>Было ли успешно введено количество сдачи.</returns>
		bool SendDeliveryWithPaidOrder(IDeliveryModel delivery, ILockedObjectsToken token);

		/// <summary>
		/// Отправить доставку с незакрытым заказом.
		/// </summary>
		/// <param name="delivery">Доставка, которая отправляется.</param>
		/// <param name="token">Токен с данными разблокировщика человека, выполняющего объединение</param>
		/// <returns>Было ли успешно введено количество сдачи.</returns>
		bool SendDeliveryWithoutPaymentOrder(IDeliveryModel delivery, ILockedObjectsToken token);

		/// <summary>
		/// Отправить доставку.
		/// </summary>
		/// <param name="delivery">Доставка, которая отправляется.</param>
		/// <param name="checkManageDeliveryPermissions">Проверить, что у пользователя есть право на управление доставками.</param>
		/// <param name="token">Токен с данными разблокировщика человека, выполняющего объединение</param>
		/// <returns>Было ли успешно введено количество сдачи.</returns>
		bool SendDeliveryWithPaidOrder(IDeliveryModel delivery, bool checkManageDeliveryPermissions, ILockedObjectsToken token);

		/// <summary>
		/// Обработать доставку после закрытия счета (так же обработанного в курьерской службе).
		/// </summary>
		/// <param name="delivery">Доставка, которую надо обработать.</param>
		/// <param name="externalCashDrawer">Ящик для внешнего кассового документа (если null - будет использован ящик по умолчанию).</param>
		/// <param name="isLastOrderPaid">Был ли оплачен последний заказ.</param>
		/// <param name="token">Токен с данными разблокировщика человека, выполняющего объединение</param>
		/// <returns>Была ли доставка переведена в раздел "Закрытые".</returns>
		bool ProcessDeliveryAfterOrderClose(IDeliveryModel delivery, ICashDrawer externalCashDrawer, bool isLastOrderPaid, ILockedObjectsToken token);

		/// <summary>
		/// Может ли данный пользователь закрыть доставку.
		/// </summary>
		/// <returns>True, если разрешено. False - иначе.</returns>
		bool CanCurrentUserCloseDelivery();

		/// <summary>
		/// Checks the courier's debt when needCheckDebt is set and changes the courier if needed;
		/// isPayDelivery marks the call made during payment.
		/// </summary>
		bool CheckCourierDebtAndChangeIfNeed(IDeliveryModel delivery, IUser courier, bool needCheckDebt, ILockedObjectsToken token, bool isPayDelivery = false);

		/// <summary>
		/// Показать информационное сообщение о результатах обновлений в TakeAway.
		/// </summary>
		/// <param name="ride">Поездка</param>
		/// <param name="isRecreate">Замена курьера</param>
		/// <returns>Сообщение</returns>
		string GetRideCancelationMessage(Ride ride, bool isRecreate);
	}
}
