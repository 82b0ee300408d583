using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Controllers.Interfaces
{
	/// <summary>
	/// Contract for the order editing screen; it inherits key handling and disposal from the
	/// keyboard controller.
	/// </summary>
	public interface IOrderEditController : IKeyboardController
	{
		/// <summary>
		/// Cancels the order currently open in the editor, using the given cancel info.
		/// </summary>
		void FastCancelOpenedOrder(OrderCancelInfo info);

		/// <summary>
		/// Приостанавливает обновления, инициированные изменениями в order.Writable.
		/// Возвращает объект, при диспоузе которого всё вызывается.
		/// </summary>
		IDisposable SuspendUpdatesByTimer();
		
		
		/// <summary>
		/// Приостанавливает применения внешних изменений заказа.
		/// В том числе Order.Writable/ReadOnly - снимки, наблюдаемые списки.
		/// Слушатели событий получения заказа не вызываются, пока объект не будет диспоузнут.
		/// Возвращает объект, при диспоузе которого внешние изменения снова начнутся доходить до заказа.
		/// 
		/// Для использования менять UI редактирования заказа должно использовать IOrderController.Writable - свойство (или внутренний Writable).
		/// Редактирование через IOrderModel.Writable не пройдет из-за проверки UI thread.
		/// </summary>
		IDisposable SuspendExternalOrderEdit();
	}
}
