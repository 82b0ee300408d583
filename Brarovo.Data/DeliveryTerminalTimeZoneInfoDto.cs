/*
 * Serializable description of a terminal's time zone: an optional tzId, a Windows zone id, and two
 * check-info objects named current and future. The setters of the three members marked NotNull
 * reject null with ArgumentNullException, while tzId accepts any value.
 */
namespace Brarovo.Data
{
using System;
using System.Xml.Schema;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

	[DataClassAttribute("DeliveryTerminalTimeZoneInfoDto")]
	public class DeliveryTerminalTimeZoneInfoDto
	{
		#region Serialized Data Members
		private System.String tzId;
		[NotNullFieldAttribute]
		private DeliveryTerminalTimeZoneCheckInfoDto current;
		[NotNullFieldAttribute]
		private DeliveryTerminalTimeZoneCheckInfoDto future;
		/// <summary>
		/// Starts as an empty string rather than null, so an instance made by the protected
		/// constructor still has a non-null windowsId.
		/// </summary>
		[NotNullFieldAttribute]
		[HasDefaultValueAttribute]
		private string windowsId = "";
		#endregion Serialized Data Members

		protected DeliveryTerminalTimeZoneInfoDto()
		{
		}
		
		public DeliveryTerminalTimeZoneInfoDto(string tzId, string windowsId, DeliveryTerminalTimeZoneCheckInfoDto current, DeliveryTerminalTimeZoneCheckInfoDto future)
		{
			this.tzId = tzId;
			this.windowsId = windowsId;
			this.current = current;
			this.future = future;
		}
		
		/// <summary>
		/// This overload has no tzId parameter and leaves that field null.
		/// </summary>
		public DeliveryTerminalTimeZoneInfoDto(string windowsId, DeliveryTerminalTimeZoneCheckInfoDto current, DeliveryTerminalTimeZoneCheckInfoDto future)
		{
			this.windowsId = windowsId;
			this.current = current;
			this.future = future;
		}

		public string TzId
		{
			get { return tzId; }
			set { tzId = value; }
		}

		public string WindowsId
		{
			get { return windowsId; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				windowsId = value;
			}
		}

		public DeliveryTerminalTimeZoneCheckInfoDto Current
		{
			get { return current; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				current = value;
			}
		}

		public DeliveryTerminalTimeZoneCheckInfoDto Future
		{
			get { return future; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				future = value;
			}
		}

	}
}
