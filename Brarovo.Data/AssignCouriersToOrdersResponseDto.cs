using Brarovo.Framework.Data;
using System.Collections;
using System.Collections.Generic;


namespace Brarovo.Data {
	/// <summary>
	/// Результат разноса курьеров по заказам.
	/// </summary>
	[DataClass("AssignCouriersToOrdersResponseDto")]
	public class AssignCouriersToOrdersResponseDto {

		/// <summary>
		/// Free-text error message. It stays null when the response is built with the parameterless
		/// constructor.
		/// </summary>
		private string error;

		public string Error{
			get{
				return error;
			}
			set{
				this.error = value;
			}
		}

		/// <summary>
		///   Тип ошибки.
		/// </summary>
		private RequestErrorType errorType;
		/// <summary>
		///   Тип ошибки.
		/// </summary>
		public RequestErrorType ErrorType{
			// Null unless set. It is not WITHOUT_ERROR by default, so callers must allow for null
			// as well as the explicit success value.
			get{
				return errorType;
			}
			set{
				this.errorType = value;
			}
		}

		/// <summary>
		///   Маршруты.
		/// </summary>
		private ICollection<RouteDto> routes;

		/// <summary>
		///   Маршруты.
		/// </summary>
		public ICollection<RouteDto> Routes{
			// Null until assigned; the error constructor leaves it null too.
			get{
				return routes;
			}
			set{
				routes = value;
			}
		}

		/// <summary>
		///   Заказы с ошибками.
		/// </summary>
		private ICollection<OrderErrorDto> ordersWithErrors;

		/// <summary>
		///   Заказы с ошибками.
		/// </summary>
		public ICollection<OrderErrorDto> OrdersWithErrors{
			// Null until assigned. Per-order failures are carried here, separate from the
			// request-wide ErrorType.
			get{
				return ordersWithErrors;
			}
			set{
				ordersWithErrors = value;
			}
		}

		/// <summary>
		///   Создать экземпляр.
		/// </summary>
		public AssignCouriersToOrdersResponseDto(){
		}

		/// <summary>
		/// Builds an error-only response; Routes and OrdersWithErrors stay null.
		/// </summary>
		public AssignCouriersToOrdersResponseDto(string error, RequestErrorType errorType){
			this.error = error;

			this.errorType = errorType;
		}
	}
}
