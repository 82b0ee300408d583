using Brarovo.Data;
using Brarovo.Framework.Data;
using System.Collections;
using System.Collections.Generic;

namespace Brarovo.Data {
	/// <summary>
	/// Ответ на запрос получения списка клиентов и улиц
	/// </summary>
	[DataClass("BrdDataLoadingResponse")]
	public class BrdDataLoadingResponse {

		/// <summary>
		/// Не создает нового экземпляра из постоянного хранилища, только конструирует новый.
		/// </summary>
		protected BrdDataLoadingResponse(){
		}

		/// <summary>
		/// Конструктор для создания класса.
		/// </summary>
		public BrdDataLoadingResponse(long? customersLocalRevision, long? streetsLocalRevision){
			// The response carries only the local revisions. Customers and Streets stay null until
			// set.
			this.customersLocalRevision = customersLocalRevision;

			this.streetsLocalRevision = streetsLocalRevision;
		}

		private long? customersLocalRevision;

		public long? CustomersLocalRevision{
			get{
				return customersLocalRevision;
			}
			set{
				customersLocalRevision = value;
			}
		}

		private long? streetsLocalRevision;

		public long? StreetsLocalRevision{
			get{
				return streetsLocalRevision;
			}
			set{
				streetsLocalRevision = value;
			}
		}

		/// <summary>
		///   Список клиентов
		/// </summary>
		private ICollection<Customer> customers;

		/// <summary>
		///   Список клиентов
		/// </summary>
		public ICollection<Customer> Customers{
			// Null until assigned; that differs from an empty list.
			get{
				return customers;
			}
			set{
				customers = value;
			}
		}

		/// <summary>
		///   Список улиц
		/// </summary>
		private ICollection<Street> streets;

		/// <summary>
		///   Список улиц
		/// </summary>
		public ICollection<Street> Streets{
			// Null until assigned; that differs from an empty list.
			get{
				return streets;
			}
			set{
				streets = value;
			}
		}
	}
}
