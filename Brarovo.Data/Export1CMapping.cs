namespace Brarovo.Data
{
	using System;

	using Brarovo.Framework.Data;
	using Brarovo.Common;

	/// <summary>
	/// Настройки для выгрузки 1С
	/// </summary>
	[RootEntity]
	[DataClass("Export1CMapping")]
	public partial class Export1CMapping : PersistedEntity {

		/// <summary>
		/// Маппинги
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly System.Collections.Generic.Dictionary<Export1COperationType,Export1COperationMapping> mapping = new System.Collections.Generic.Dictionary<Export1COperationType,Export1COperationMapping>();


		/// <summary>
		/// Включаемые / исключаемые операции
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly System.Collections.Generic.HashSet<Export1COperationType> includedOperations = new System.Collections.Generic.HashSet<Export1COperationType>();


		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected Export1CMapping()
			: base() {
		}
		
		/// <summary>
		/// Первичный конструктор
		/// </summary>
		public Export1CMapping( Guid id)
			: base( id ) {
		}

		#region Fields access


		/// <summary>
		/// The dictionary is keyed by operation type, so each type has at most one debit/credit
		/// mapping; it is never null and cannot be replaced.
		/// </summary>
		public System.Collections.Generic.Dictionary<Export1COperationType,Export1COperationMapping> Mapping {
			get {
				return mapping;
			}
		}


		/// <summary>
		/// Membership in this set is separate from having a mapping, so an operation can be mapped
		/// but not included, or included but not mapped.
		/// </summary>
		public System.Collections.Generic.HashSet<Export1COperationType> IncludedOperations {
			get {
				return includedOperations;
			}
		}
		#endregion

	}
}
