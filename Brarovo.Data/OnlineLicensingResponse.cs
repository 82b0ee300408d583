/*
 * Holds a licensing reply as a mutable data object: a numeric status and message, a request token,
 * the license text with an optional XML form, a service URL and an optional period. The public
 * constructor fills only the first four values, and LicenseXml, JurPersonServiceUrl and
 * JurPersonSearchPeriod stay null until they are set.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass(nameof(OnlineLicensingResponse))]
	public class OnlineLicensingResponse
	{
		private int statusCode;
		private string statusMessage;
		private string requestToken;
		private string license;
		private string licenseXml;
		private string jurPersonServiceUrl;
		/// <summary>
		/// Nullable, so an absent period can be told apart from a period of zero.
		/// </summary>
		private int? jurPersonSearchPeriod;

		protected OnlineLicensingResponse() { }

		public OnlineLicensingResponse(int statusCode, string statusMessage, string requestToken, string license)
		{
			StatusCode = statusCode;
			StatusMessage = statusMessage;
			RequestToken = requestToken;
			License = license;
		}

		public int StatusCode
		{
			get { return statusCode; }
			set { statusCode = value; }
		}

		public string StatusMessage
		{
			get { return statusMessage; }
			set { statusMessage = value; }
		}

		public string RequestToken
		{
			get { return requestToken; }
			set { requestToken = value; }
		}

		public string License
		{
			get { return license; }
			set { license = value; }
		}

		public string LicenseXml
		{
			get { return licenseXml; }
			set { licenseXml = value; }
		}

		public string JurPersonServiceUrl
		{
			get { return jurPersonServiceUrl; }
			set { jurPersonServiceUrl = value; }
		}

		public int? JurPersonSearchPeriod
		{
			get { return jurPersonSearchPeriod; }
			set { jurPersonSearchPeriod = value; }
		}
	}
}
