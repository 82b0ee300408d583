using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {

	/// <summary>
	/// Запрос расчета времени возврата курьера.
	/// </summary>
	[DataClass("CourierComeBackTimeDto")]
	public class CourierComeBackTimeDto {

		/// <summary>
		/// Carries either an error or a result. On failure, ComeBackTime may be left null.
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
			// Null unless set by the constructor or the setter.
			get{
				return errorType;
			}
			set{
				this.errorType = value;
			}
		}

		/// <summary>
		///   Идентификатор курьера.
		/// </summary>
		private Guid? courierId;
		/// <summary>
		///   Идентификатор курьера.
		/// </summary>
		public Guid? CourierId{
			// Nullable, so a response can identify no courier, for example when reporting an
			// error.
			get{
				return courierId;
			}
			set{
				courierId = value;
			}
		}

		/// <summary>
		///   Идентификатор заказа.
		/// </summary>
		private Guid? orderId;
		/// <summary>
		///   Идентификатор заказа.
		/// </summary>
		public Guid? OrderId{
			get{
				return orderId;
			}
			set{
				orderId = value;
			}
		}

		/// <summary>
		///   Время прибытия
		/// </summary>
		private DateTime? comeBackTime;
		/// <summary>
		///   Время прибытия
		/// </summary>
		public DateTime? ComeBackTime{
			// Nullable DateTime. Its kind and time zone are not fixed here.
			get{
				return comeBackTime;
			}
			set{
				comeBackTime = value;
			}
		}

		/// <summary>
		///   Создать экземпляр.
		/// </summary>
		public CourierComeBackTimeDto(){
		}

		/// <summary>
		/// All five fields are stored as given; nothing is validated.
		/// </summary>
		public CourierComeBackTimeDto(string error, RequestErrorType errorType, Guid? courierId, Guid? orderId, DateTime? comeBackTime){
			this.error = error;

			this.errorType = errorType;

			this.courierId = courierId;

			this.orderId = orderId;

			this.comeBackTime = comeBackTime;
		}
	}
}
