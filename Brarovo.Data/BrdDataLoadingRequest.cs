/*
 * Asks for customer and street lists by carrying two pairs of nullable revision markers: an int
 * revision and a long local revision for each list. Nothing here compares or validates them, and a
 * null in any of the four fields is stored as is.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Запрос на получения списка клиентов и улиц
	/// </summary>
	[DataClass("BrdDataLoadingRequest")]
	public class BrdDataLoadingRequest {

		/// <summary>
		/// The parameterless constructor does not set this field, so a request built that way
		/// starts with all four revisions null until the properties are assigned.
		/// </summary>
		private int? customersRevision;

		/// <summary>
		/// Постоянный конструктор для создания класса.
		/// </summary>
		[System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BrdDataLoadingRequest(){
		}

		/// <summary>
		/// Конструктор для создания класса.
		/// </summary>
		public BrdDataLoadingRequest(int? customersRevision, long? customersLocalRevision, int? streetsRevision, long? streetsLocalRevision){
			this.customersRevision = customersRevision;

			this.customersLocalRevision = customersLocalRevision;

			this.streetsRevision = streetsRevision;

			this.streetsLocalRevision = streetsLocalRevision;
		}

		public int? CustomersRevision{
			get {
				return customersRevision;
			}
			set {
				customersRevision = value;
			}
		}

		/// <summary>
		/// The long local revisions have the same names and types as the fields in
		/// BrdDataLoadingResponse.
		/// </summary>
		private long? customersLocalRevision;

		public long? CustomersLocalRevision{
			get{
				return customersLocalRevision;
			}
			set{
				customersLocalRevision = value;
			}
		}

		private int? streetsRevision;

		public int? StreetsRevision{
			get{
				return streetsRevision;
			}
			set{
				streetsRevision = value;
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
	}
}
