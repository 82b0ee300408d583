/*
 * Holds a snapshot of one entity as a serializable value: its class name, an optional Guid id and
 * a text form. The public constructor sets all three together, and the setters change them one at
 * a time. The protected parameterless constructor leaves every field null until it is filled.
 */
namespace Brarovo.Data
{
using System;
using System.Xml.Schema;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

	[DataClassAttribute("CachedEntityInfo")]
	public class CachedEntityInfo
	{
		#region Serialized Data Members
		private System.String className;
		/// <summary>
		/// Nullable, so an entry can carry a class name and text with no id at all.
		/// </summary>
		private System.Guid? entityId;
		private System.String toString;
		#endregion Serialized Data Members

		protected CachedEntityInfo()
		{
		}
		
		public CachedEntityInfo(string className, System.Guid? entityId, string toString)
		{
			this.className = className;
			this.entityId = entityId;
			this.toString = toString;
		}

		public string ClassName
		{
			get { return className; }
			set { className = value; }
		}

		public System.Guid? EntityId
		{
			get { return entityId; }
			set { entityId = value; }
		}

		public string ToString
		{
			get { return toString; }
			set { toString = value; }
		}

	}
}
