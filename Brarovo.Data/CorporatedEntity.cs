using System;
using Brarovo.Framework.Data;
using Vocab.Brarovo.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Root of the company tree; Parent links nodes upward and is null at the top.
	/// </summary>
	[RootEntity, DataClass(VocabTypes.CorporatedEntity)]
	public abstract class CorporatedEntity : PersistedEntity
	{
		private string description;
		private string name;
		private string gln;
		private CorporatedEntity parent;
		/// <summary>
		/// Leaves all fields null, including Parent.
		/// </summary>
		protected CorporatedEntity() : base() {
		}

		/// <summary>Инициализирует новый экземпляр класса CorporatedEntity</summary>
		/// <param name="id">Начальное значение свойства PersistedEntity.Id</param>
		/// <param name="description">Начальное значение свойства CorporatedEntity.Description</param>
		/// <param name="name">Начальное значение свойства CorporatedEntity.Name</param>
		/// <param name="parent">Начальное значение свойства CorporatedEntity.Parent</param>
		protected CorporatedEntity(System.Guid id, string description, string name, CorporatedEntity parent) : base(id)
		{
			this.description = description;
			this.name = name;
			this.parent = parent;
		}

		/// <summary>Инициализирует новый экземпляр класса CorporatedEntity</summary>
		/// <param name="id">Начальное значение свойства PersistedEntity.Id</param>
		protected CorporatedEntity(System.Guid id) : base(id)
		{
		}

		public String Description {
			get {
				return description;
			}
			set {
				description = value;
			}
		}
		public String Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}
		
		/// <summary>
		/// Глобальный уникальный идентификатор юридического лица в системе EDI.
		/// Используется для обработки ASG документов. 
		/// </summary>
		public String Gln
		{
			get
			{
				return gln;
			}
			set
			{
				gln = value;
			}
		}
		/// <summary>
		/// No cycle check: assigning a descendant as parent would create a loop for any code
		/// walking up the tree.
		/// </summary>
		public CorporatedEntity Parent {
			get {
				return parent;
			}
			set {
				parent = value;
			}
		}
	}
}
