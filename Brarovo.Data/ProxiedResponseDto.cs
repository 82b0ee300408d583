/*
 * Describes an HTTP call's result as a mutable data object: the request id, HTTP status, headers,
 * body, and an internal error message with its stack trace. The five-argument constructor leaves
 * Headers null. The parameterless one sets nothing, so HttpStatus reads 0 until it is assigned.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass(nameof(ProxiedResponseDto))]
	public class ProxiedResponseDto
	{
		private Guid? requestId;
		private int httpStatus;
		private Dictionary<string, List<string>> headers;
		private string body;
		/// <summary>
		/// The error and its stack trace are held as plain strings, so a failure travels as text
		/// rather than as an exception object.
		/// </summary>
		private string internalErrorMessage;
		private string internalErrorStackTrace;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public ProxiedResponseDto() { }

		/// <summary>
		/// Pass null for both error arguments when the call produced a normal HTTP reply.
		/// </summary>
		public ProxiedResponseDto(
			Guid? requestId,
			int httpStatus,
			string body,
			string internalErrorMessage,
			string internalErrorStackTrace
		)
		{
			this.requestId = requestId;
			this.httpStatus = httpStatus;
			this.body = body;
			this.internalErrorMessage = internalErrorMessage;
			this.internalErrorStackTrace = internalErrorStackTrace;
		}

		public Guid? RequestId
		{
			get
			{
				return requestId;
			}
			set
			{
				requestId = value;
			}
		}
		
		public int HttpStatus
		{
			get
			{
				return httpStatus;
			}
			set
			{
				httpStatus = value;
			}
		}
		
		public Dictionary<string, List<string>> Headers
		{
			get
			{
				return headers;
			}
			set
			{
				headers = value;
			}
		}
		
		public string Body
		{
			get
			{
				return body;
			}
			set
			{
				body = value;
			}
		}
		
		public string InternalErrorMessage
		{
			get
			{
				return internalErrorMessage;
			}
			set
			{
				internalErrorMessage = value;
			}
		}
		
		public string InternalErrorStackTrace
		{
			get
			{
				return internalErrorStackTrace;
			}
			set
			{
				internalErrorStackTrace = value;
			}
		}
	}
}
