using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Represents names of HTTP-headers, which can be received from launcher servlet.
	/// </summary>
	[DataClass("LauncherServletResponseHttpHeaders"), EnumClass]
	public class LauncherServletResponseHttpHeaders
	{
		/// <summary>
		/// Request failure specific reason code.
		/// </summary>
		public static readonly LauncherServletResponseHttpHeaders AUTH_FAILURE_REASON_CODE = new LauncherServletResponseHttpHeaders("AUTH_FAILURE_REASON_CODE", "X-Brarovo-AuthFailureReasonCode");
		
		/// <summary>
		/// Matches the constant name, not the header text; "X-Brarovo-AuthFailureReasonCode"
		/// throws ArgumentException, as does null.
		/// </summary>
		public static LauncherServletResponseHttpHeaders Parse(string value) 
		{
			switch (value)
			{
				
				case "AUTH_FAILURE_REASON_CODE"	: return AUTH_FAILURE_REASON_CODE;
				
			default: throw new ArgumentException("Undefined enum constant:" + value);
						
			}
		}		
		
		/// <summary>
		/// Builds a new array on every call, so callers may modify the result without affecting
		/// other callers.
		/// </summary>
		public static LauncherServletResponseHttpHeaders[] VALUES { get {
			
			return new LauncherServletResponseHttpHeaders[] {
				AUTH_FAILURE_REASON_CODE
			};
		
		} }		
		
		public string _Value { get { return __value; } }
		
		/// <summary>
		/// Returns the constant name; use Name for the actual header string to read from a
		/// response.
		/// </summary>
		public override string ToString()
		{
			return __value;
		}
	
		private readonly string __value;
		
		private readonly string name;

		/// <summary>
		/// First argument is the constant name used by Parse, second the wire header name.
		/// </summary>
		private LauncherServletResponseHttpHeaders (string __value, string name)
		{
			this.__value = __value;
			this.name = name;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

	}
}
