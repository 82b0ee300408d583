/*
 * Describes an HTTP request as a mutable data object: an optional request id, the method, URL,
 * headers, body, creation time, and connect and read timeouts in milliseconds. The public
 * constructor sets everything except Headers, which stays null until assigned. ProxiedResponseDto
 * has a RequestId of the same nullable Guid type.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass(nameof(ProxiedRequestDto))]
	public class ProxiedRequestDto
	{
		private Guid? requestId;
		private string method;
		private string url;
		/// <summary>
		/// Each header name maps to a list, so a header that repeats keeps all of its values.
		/// </summary>
		private Dictionary<string, List<string>> headers;
		private string body;
		private DateTime? dateCreated;
		/// <summary>
		/// Both timeouts are longs in milliseconds, and nothing here rejects zero or negative
		/// values.
		/// </summary>
		private long connectTimeoutMillis;
		private long readTimeoutMillis;
		
		protected ProxiedRequestDto() { }

		/// <summary>
		/// A null requestId or dateCreated is stored as given; no id or timestamp is generated
		/// here.
		/// </summary>
		public ProxiedRequestDto(Guid? requestId, string method, string url, string body, DateTime? dateCreated, long connectTimeoutMillis, long readTimeoutMillis)
		{
			this.requestId = requestId;
			this.method = method;
			this.url = url;
			this.body = body;
			this.dateCreated = dateCreated;
			this.connectTimeoutMillis = connectTimeoutMillis;
			this.readTimeoutMillis = readTimeoutMillis;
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
		
		public string Method
		{
			get
			{
				return method;
			}
			set
			{
				method = value;
			}
		}
		
		public string Url
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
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
		
		public DateTime? DateCreated
		{
			get
			{
				return dateCreated;
			}
			set
			{
				dateCreated = value;
			}
		}
		
		public long ConnectTimeoutMillis
		{
			get
			{
				return connectTimeoutMillis;
			}
			set
			{
				connectTimeoutMillis = value;
			}
		}
		
		public long ReadTimeoutMillis
		{
			get
			{
				return readTimeoutMillis;
			}
			set
			{
				readTimeoutMillis = value;
			}
		}
	}
}
