/*
 * Defines the messages exchanged with device agents. Agent replies share AgentPostResult, which
 * adds a task id, a success flag and a message to AgentRequest. Success replies branch into
 * AgentOkResult and its device, start-request and AgentInfo variants. Failures branch into
 * AgentErrorResult with numeric codes and details, and AgentGetTask carries only the request
 * fields. Each full constructor passes the shared values up the chain and stores only its own.
 * AgentMessage and its start, stop, pause and resume subclasses derive from ServerResponse
 * instead.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Entry type of AgentInfo.AgentDevices. The full constructor stores each argument as given,
	/// without validation.
	/// </summary>
	[DataClass("AgentDeviceInfo")]
	public class AgentDeviceInfo
	{
		private Guid? id;

		public Guid? Id
		{
			get { return id; }
			set { id = value; }
		}

		private string model;

		public string Model
		{
			get { return model; }
			set { model = value; }
		}

		private string status;

		public string Status
		{
			get { return status; }
			set { status = value; }
		}

		private string state;

		public string State
		{
			get { return state; }
			set { state = value; }
		}

		/// <summary>
		/// Kept alongside the State string; nothing here ties this code to that text.
		/// </summary>
		private int stateCode;

		public int StateCode
		{
			get { return stateCode; }
			set { stateCode = value; }
		}

		private DeviceSettings settings;

		public DeviceSettings Settings
		{
			get { return settings; }
			set { settings = value; }
		}

		public AgentDeviceInfo()
		{
		}

		public AgentDeviceInfo(Guid? id, string model, string status, string state, int stateCode, DeviceSettings settings)
		{
			this.id = id;
			this.model = model;
			this.status = status;
			this.state = state;
			this.stateCode = stateCode;
			this.settings = settings;
		}
	}

	/// <summary>
	/// Success reply that adds a Warnings flag to the AgentPostResult fields.
	/// </summary>
	[DataClass("AgentOkResult")]
	public class AgentOkResult : AgentPostResult
	{
		private bool warnings;

		public bool Warnings
		{
			get { return warnings; }
			set { warnings = value; }
		}

		[Obsolete(
			"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only."
			)]
		public AgentOkResult()
		{
		}

		/// <summary>
		/// Passes the common reply fields to AgentPostResult and stores only the warnings flag.
		/// </summary>
		public AgentOkResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message,
			bool warnings) : base(agentId, localTime, name, taskId, success, message)
		{
			this.warnings = warnings;
		}

		/// <summary>
		/// Only Success is set (as 008's AgentOkResult has it); agent and task ids stay null, time is 0.
		/// </summary>
		public AgentOkResult(bool success)
		{
			// Message also stays null and Warnings false.
			Success = success;
		}
	}

	/// <summary>
	/// Success reply tied to one device through DeviceId. The full constructor forwards everything
	/// else to AgentOkResult.
	/// </summary>
	[DataClass("AgentOkDeviceResult")]
	public class AgentOkDeviceResult : AgentOkResult
	{
		private Guid? deviceId;

		public Guid? DeviceId
		{
			get { return deviceId; }
			set { deviceId = value; }
		}

		[Obsolete(
			"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only."
			)]
		public AgentOkDeviceResult()
		{
		}

		public AgentOkDeviceResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message,
			bool warnings, Guid? deviceId) : base(agentId, localTime, name, taskId, success, message, warnings)
		{
			this.deviceId = deviceId;
		}
	}

	/// <summary>
	/// Adds StartRequested to a device success reply. Its parameterless constructor is protected,
	/// unlike the public ones on its bases.
	/// </summary>
	[DataClass("AgentOkNeedStartDeviceResult")]
	public class AgentOkNeedStartDeviceResult : AgentOkDeviceResult
	{
		private bool startRequested;

		public bool StartRequested
		{
			get { return startRequested; }
			set { startRequested = value; }
		}

		protected AgentOkNeedStartDeviceResult()
		{
		}

		public AgentOkNeedStartDeviceResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success,
			string message, bool warnings, Guid? deviceId, bool startRequested)
			: base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
		{
			this.startRequested = startRequested;
		}
	}

	/// <summary>
	/// Failure reply carrying HrCode and NCode alongside free-text Details; the meaning of the
	/// codes is not defined here.
	/// </summary>
	[DataClass("AgentErrorResult")]
	public class AgentErrorResult : AgentPostResult
	{
		private long hrCode;

		public long HrCode
		{
			get { return hrCode; }
			set { hrCode = value; }
		}

		private int nCode;

		public int NCode
		{
			get { return nCode; }
			set { nCode = value; }
		}

		private string details;

		public string Details
		{
			get { return details; }
			set { details = value; }
		}

		[Obsolete(
			"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only."
			)]
		public AgentErrorResult()
		{
		}

		public AgentErrorResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message,
			long hrCode, int nCode, string details)
			: base(agentId, localTime, name, taskId, success, message)
		{
			this.hrCode = hrCode;
			this.nCode = nCode;
			this.details = details;
		}

		/// <summary>
		/// An error result that carries only the message (as 008's version builds it).
		/// </summary>
		public static AgentErrorResult Create(string message)
		{
			// The object initializer runs the parameterless constructor, so Success stays false,
			// HrCode and NCode stay 0, and Details and TaskId stay null.
			var errorInformation = new AgentErrorResult { Message = message };
			return errorInformation;
		}
	}

	/// <summary>
	/// Failure reply tied to one device, the error-side counterpart of AgentOkDeviceResult.
	/// </summary>
	[DataClass("AgentErrorDeviceResult")]
	public class AgentErrorDeviceResult : AgentErrorResult
	{
		private Guid? deviceId;

		public Guid? DeviceId
		{
			get { return deviceId; }
			set { deviceId = value; }
		}

		[Obsolete(
			"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only."
			)]
		public AgentErrorDeviceResult()
		{
		}

		public AgentErrorDeviceResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message,
			long hrCode, int nCode, string details, Guid? deviceId)
			: base(agentId, localTime, name, taskId, success, message, hrCode, nCode, details)
		{
			this.deviceId = deviceId;
		}
	}

	/// <summary>
	/// Success reply that also lists the agent's devices and carries InstalledUICulture and
	/// OemCodePage.
	/// </summary>
	[DataClass("AgentInfo")]
	public class AgentInfo : AgentOkResult
	{
		/// <summary>
		/// Getter-only list filled in place; it starts empty on every constructor path.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly System.Collections.Generic.List<AgentDeviceInfo> agentDevices =
			new System.Collections.Generic.List<AgentDeviceInfo>();

		public System.Collections.Generic.List<AgentDeviceInfo> AgentDevices
		{
			get { return agentDevices; }
		}

		[NotNullField]
		[HasDefaultValue]
		private string installedUICulture = "";

		public string InstalledUICulture
		{
			get { return installedUICulture; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				installedUICulture = value;
			}
		}

		private int oemCodePage;

		public int OemCodePage
		{
			get { return oemCodePage; }
			set { oemCodePage = value; }
		}

		[Obsolete(
			"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only."
			)]
		public AgentInfo()
		{
		}

		/// <summary>
		/// InstalledUICulture and OemCodePage are stored here and the rest goes up to
		/// AgentOkResult. AgentDevices still starts empty.
		/// </summary>
		public AgentInfo(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings,
			string installedUICulture, int oemCodePage)
			: base(agentId, localTime, name, taskId, success, message, warnings)
		{
			this.installedUICulture = installedUICulture;
			this.oemCodePage = oemCodePage;
		}

		/// <summary>
		/// Sets only the culture. Success stays false and OemCodePage stays 0, because the
		/// parameterless base constructor runs.
		/// </summary>
		public AgentInfo(string installedUICulture)
		{
			this.installedUICulture = installedUICulture;
		}
	}

	/// <summary>
	/// Base for the start, stop, pause and resume messages. It derives from ServerResponse rather
	/// than AgentRequest and passes only the success flag to it.
	/// </summary>
	[DataClass("AgentMessage")]
	public class AgentMessage : ServerResponse
	{
		private Guid? id;

		public Guid? Id
		{
			get { return id; }
			set { id = value; }
		}

		private Guid? deviceId;

		public Guid? DeviceId
		{
			get { return deviceId; }
			set { deviceId = value; }
		}

		protected AgentMessage()
		{
		}

		public AgentMessage(bool success, Guid? id, Guid? deviceId) : base(success)
		{
			this.id = id;
			this.deviceId = deviceId;
		}
	}

	/// <summary>
	/// Adds no members. It differs from AgentMsgStop, AgentMsgPause and AgentMsgResume only by its
	/// type and data-class name.
	/// </summary>
	[DataClass("AgentMsgStart")]
	public class AgentMsgStart : AgentMessage
	{
		protected AgentMsgStart()
		{
		}

		public AgentMsgStart(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
		{
		}
	}

	[DataClass("AgentMsgStop")]
	public class AgentMsgStop : AgentMessage
	{
		protected AgentMsgStop()
		{
		}

		public AgentMsgStop(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
		{
		}
	}

	[DataClass("AgentMsgPause")]
	public class AgentMsgPause : AgentMessage
	{
		protected AgentMsgPause()
		{
		}

		public AgentMsgPause(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
		{
		}
	}

	[DataClass("AgentMsgResume")]
	public class AgentMsgResume : AgentMessage
	{
		protected AgentMsgResume()
		{
		}

		public AgentMsgResume(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
		{
		}
	}

	/// <summary>
	/// Reply that names a device but, unlike AgentOkDeviceResult, has no warnings flag.
	/// </summary>
	[DataClass("AgentDeviceMessage")]
	public class AgentDeviceMessage : AgentPostResult
	{
		private Guid? deviceId;

		public Guid? DeviceId
		{
			get { return deviceId; }
			set { deviceId = value; }
		}

		protected AgentDeviceMessage()
		{
		}

		public AgentDeviceMessage(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message,
			Guid? deviceId)
			: base(agentId, localTime, name, taskId, success, message)
		{
			this.deviceId = deviceId;
		}
	}

	/// <summary>
	/// Abstract base for agent replies. TaskId, Success and Message are plain fields with no
	/// validation, and the parameterless constructor leaves Success false.
	/// </summary>
	[DataClass("AgentPostResult")]
	public abstract class AgentPostResult : AgentRequest
	{
		private Guid? taskId;

		public Guid? TaskId
		{
			get { return taskId; }
			set { taskId = value; }
		}

		private bool success;

		public bool Success
		{
			get { return success; }
			set { success = value; }
		}

		private string message;

		public string Message
		{
			get { return message; }
			set { message = value; }
		}

		protected AgentPostResult()
		{
		}

		/// <summary>
		/// Forwards agent id, local time and name to AgentRequest and keeps the task id, success
		/// flag and message.
		/// </summary>
		protected AgentPostResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message)
			: base(agentId, localTime, name)
		{
			this.taskId = taskId;
			this.success = success;
			this.message = message;
		}
	}

	/// <summary>
	/// Request with no fields of its own. Its constructor only passes the agent id, local time and
	/// name to AgentRequest.
	/// </summary>
	[DataClass("AgentGetTask")]
	public class AgentGetTask : AgentRequest
	{
		[Obsolete(
			"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only."
			)]
		public AgentGetTask()
		{
		}

		public AgentGetTask(Guid? agentId, long localTime, string name) : base(agentId, localTime, name)
		{
		}
	}
}
