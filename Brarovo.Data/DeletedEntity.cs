/*
 * Records that an entity was deleted: its type name, its optional identifier and department, and a
 * creation time, on top of the id passed to the CachedEntity base. The summary says it is used to
 * send notices about deleted objects to platforms.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Уничтоженный объект. Используется для рассылки по платформам информации об уничтоженных объектах (например, об уничтоженных терминалах)
	/// </summary>
	[DataClass("DeletedEntity")]
	public class DeletedEntity : CachedEntity {
		[NotNullField]
		[HasDefaultValue]
		private string entityType = "";

		private Guid? deletedEntityId;

		private Guid? departmentId;

		private DateTime created;

		protected DeletedEntity() {}

		public DeletedEntity(Guid id, string entityType, Guid? deletedEntityId, Guid? departmentId, DateTime created) : base(id) {
			this.entityType = entityType;
			this.deletedEntityId = deletedEntityId;
			this.departmentId = departmentId;
			this.created = created;
		}
		
		/// <summary>
		/// This overload leaves deletedEntityId and departmentId null.
		/// </summary>
		public DeletedEntity(Guid id, string entityType, DateTime created) : base(id) {
			this.entityType = entityType;
			this.created = created;
		}

		/// <summary>
		/// The setter rejects null with ArgumentNullException, so an empty string is the only way
		/// to clear the type through this property.
		/// </summary>
		public string EntityType {
			get { return entityType; }
			set {
				if (value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}

				entityType = value;
			}
		}

		public Guid? DeletedEntityId {
			get { return deletedEntityId; }
			set { deletedEntityId = value; }
		}

		public Guid? DepartmentId {
			get { return departmentId; }
			set { departmentId = value; }
		}

		public DateTime Created {
			get { return created; }
			set { created = value; }
		}
	}
}
