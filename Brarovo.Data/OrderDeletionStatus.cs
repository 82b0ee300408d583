/*
 * An enum class with two states, NOT_DELETED and DELETED. Each pairs its string value and
 * localization key with a boolean: false for NOT_DELETED and true for DELETED. Parse turns the
 * exact string back into the shared instance.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <metadataTag>EnumClass</metadataTag>
    [DataClass("OrderDeletionStatus")]
    [EnumClass]
	public class OrderDeletionStatus : LocalizableName<OrderDeletionStatus>
	{
		/// <summary>
		/// Fixed per instance at construction and read through MappedBoolean.
		/// </summary>
		private readonly bool mappedBoolean;
		private readonly string __value;
		private readonly string __nameResId;

		private OrderDeletionStatus(string __value, bool mappedBoolean)
		{
			this.__value = __value;
			__nameResId = "ORDERDELETIONSTATUS_NAME_" + __value;
			this.mappedBoolean = mappedBoolean;
		}

		public static OrderDeletionStatus Parse(string value)
		{
			// Exact, case-sensitive match; any other string, or null, throws ArgumentException
			// with the value appended to the message.
			switch (value)
			{
				case "NOT_DELETED":
					return NOT_DELETED;
				case "DELETED":
					return DELETED;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static OrderDeletionStatus[] VALUES
		{
			get { return new[] { NOT_DELETED, DELETED }; }
		}

		public string _Value
		{
			get { return __value; }
		}

		public override string NameResId
		{
			get { return __nameResId; }
		}

		public bool MappedBoolean
		{
			get { return mappedBoolean; }
		}

		public static readonly OrderDeletionStatus NOT_DELETED = new OrderDeletionStatus("NOT_DELETED", false);
		public static readonly OrderDeletionStatus DELETED = new OrderDeletionStatus("DELETED", true);
	}
}
