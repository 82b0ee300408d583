/*
 * Models a restaurant section: its name, its tables, switches for order item comments, item
 * grouping and kitchen courses, and a default order type. GetObjectData writes all of this plus
 * the Entity Id. The private constructor reads it back under matching keys, with the table list
 * and the order type restored as nested object graphs.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V6.Data.Organization.Sections {
	[Serializable]
	internal sealed class RestaurantSection : Entity, IRestaurantSection, System.Runtime.Serialization.ISerializable {
		#region constructor

		public RestaurantSection(Guid id) : base(id) {
		}

		#endregion

		#region public properties

		public string Name { get; set; }

		/// <summary>
		/// Only code in this assembly can replace the table list; callers outside see it read-only
		/// through IReadOnlyList.
		/// </summary>
		public IReadOnlyList<ITable> Tables { get; internal set; }

		public bool OrderItemCommentsEnabled { get; set; }

		public bool OrderItemsGroupingEnabled { get; set; }

		public bool KitchenCoursesEnabled { get; set; }

		public IOrderType DefaultOrderType { get; set; }

		#endregion

		#region private - serialization

		private RestaurantSection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid))) {
			Name = (string)info.GetValue("Name", typeof(string));
			// The list comes back as whatever concrete type was written, cast to
			// IReadOnlyList<ITable>. Its elements, such as Table instances, are restored through
			// their own serialization.
			Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			OrderItemCommentsEnabled = (bool)info.GetValue("OrderItemCommentsEnabled", typeof(bool));
			OrderItemsGroupingEnabled = (bool)info.GetValue("OrderItemsGroupingEnabled", typeof(bool));
			KitchenCoursesEnabled = (bool)info.GetValue("KitchenCoursesEnabled", typeof(bool));
			// DefaultOrderType may be null if none was set before GetObjectData ran; the cast
			// passes a null straight through.
			DefaultOrderType = (IOrderType)info.GetValue("DefaultOrderType", typeof(IOrderType));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Tables", Tables);
			info.AddValue("OrderItemCommentsEnabled", OrderItemCommentsEnabled);
			info.AddValue("OrderItemsGroupingEnabled", OrderItemsGroupingEnabled);
			info.AddValue("KitchenCoursesEnabled", KitchenCoursesEnabled);
			info.AddValue("DefaultOrderType", DefaultOrderType);
		}

		#endregion
	}
}
