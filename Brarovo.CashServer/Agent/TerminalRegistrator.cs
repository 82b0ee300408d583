using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

using log4net;

using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Agent
{
	/// <summary>
	/// Registers terminal to agent in outer Html-based organizer.
	/// </summary>
	public static class TerminalRegistrator
	{
		/// <summary>
		/// Object that contains log to write in
		/// </summary>
		private static readonly LogWrapper LogWrapper = new LogWrapper(typeof(TerminalRegistrator));

		/// <summary>
		/// Log to write in
		/// </summary>
		private static ILog Log => LogWrapper.Log;

		/// <summary>
		/// Used as the initial request builder capacity and the response reader buffer; it caps
		/// neither, since both grow as needed.
		/// </summary>
		private const int BufferSize = 1024;

		/// <summary>
		/// Launcher servlet query appended to the server url.
		/// </summary>
		private const string LauncherServletQuery = "/launcher";

		/// <summary>
		/// Successful registration result.
		/// </summary>
		private const string ResultOk = "ok";

		/// <summary>
		/// No license registration result.
		/// </summary>
		private const string ResultInvalidLicense = "no_license";
		
		/// <summary>
		/// Writes a node with describing value(only if <paramref name="nodeValue"/>  is defined)
		/// </summary>
		/// <param name="writer">Xml writer</param>
		/// <param name="nodeTagName">Name of tag</param>
		/// <param name="nodeValue">Value of node</param>
		private static void WriteStringNode(XmlWriter writer, string nodeTagName, string nodeValue)
		{
			// A null value drops the whole element, so the server sees an absent tag rather than
			// an empty one.
			if (nodeValue == null)
				return;

			writer.WriteStartElement(nodeTagName);
			writer.WriteString(nodeValue);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Generates request content
		/// </summary>
		/// <param name="terminalId">Terminal id</param>
		/// <param name="agentId">Agent id</param>
		/// <param name="terminalName">Terminal name</param>
		/// <param name="userName">Bo user name</param>
		/// <param name="userPasswordHash">Bo user password hash</param>
		/// <param name="token">Token</param>
		/// <param name="connectionCode">Connection code</param>
		/// <returns>Request content</returns>
		private static string GetRequestBody(Guid terminalId, Guid agentId, string terminalName, string userName, string userPasswordHash, string token, string connectionCode)
		{
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Encoding = Encoding.UTF8,
				CheckCharacters = false,
				CloseOutput = true,
				Indent = true,
				IndentChars = "\t",
				OmitXmlDeclaration = true,
			};

			var sb = new StringBuilder(BufferSize);
			using (var writer = XmlWriter.Create(sb, settings))
			{
				// OmitXmlDeclaration is set, so WriteStartDocument adds no declaration to the
				// request body.
				writer.WriteStartDocument();

				writer.WriteStartElement(HttpTags.DocumentElementTag);
				WriteStringNode(writer, HttpTags.TerminalIdTag, terminalId.ToString());
				WriteStringNode(writer, HttpTags.PasswordHashTag, userPasswordHash);
				WriteStringNode(writer, HttpTags.LoginTag, userName);
				// An empty token is turned into null so the token tag is left out instead of sent
				// empty.
				WriteStringNode(writer, HttpTags.TokenTag, string.IsNullOrEmpty(token) ? null : token);
				// Sent as the text "True", since bool.ToString gives that casing.
				WriteStringNode(writer, HttpTags.TokenAuthenticationSupportedTag, true.ToString());
				WriteStringNode(writer, HttpTags.TerminalNameTag, terminalName);
				WriteStringNode(writer, HttpTags.AgentIdTag, agentId.ToString());
				WriteStringNode(writer, HttpTags.ConnectionCodeTag, connectionCode);
				writer.WriteEndElement();

				writer.WriteEndDocument();
				writer.Flush();
			}

			return sb.ToString();
		}

		/// <summary>
		/// Tries to parse response got from agent.
		/// </summary>
		/// <param name="responseBody">Response content.</param>
		/// <returns>Terminal registration result</returns>
		private static RegisterTerminalResult ParseResponse(string responseBody)
		{
			try
			{
				XmlReaderSettings settings = new XmlReaderSettings
				{
					CheckCharacters = false,
					CloseInput = true,
					IgnoreComments = true,
					IgnoreWhitespace = true,
				};

				using (var responseData = new StringReader(responseBody))
				using (var reader = XmlReader.Create(responseData, settings))
				{
					// Create document from stream
					reader.MoveToElement();
					reader.MoveToContent();

					// According to http://www.w3schools.com/xml/el_root.asp
					// root element is the head of XMLdocument,
					// so if we doesn't have result element, we havn't valid one at all
					if (reader.Name != HttpTags.DocumentElementTag)
						return RegisterTerminalResult.Error;

					// ReadString returns the root's text content; "ok" and "no_license" are
					// compared ignoring case, and any other text, including empty, counts as
					// Error.
					string result = reader.ReadString();
					return string.Compare(result, ResultOk, StringComparison.InvariantCultureIgnoreCase) == 0 ? RegisterTerminalResult.Ok
						: string.Compare(result, ResultInvalidLicense, StringComparison.InvariantCultureIgnoreCase) == 0 ? RegisterTerminalResult.InvalidLicense
						: RegisterTerminalResult.Error;
				}
			}
			catch (XmlException ex)
			{
				// thrown by  XmlReader.Create or  XmlReader.MoveToContent
				Log.Warn("Couldn't parse response", ex);
				// A non-XML or truncated body is reported as Error, not as a bad url.
				return RegisterTerminalResult.Error;
			}
		}

		/// <summary>
		/// Sends request to servlet.
		/// </summary>
		/// <param name="serverUrl">Url to server</param>
		/// <param name="requestBody">Request content</param>
		/// <returns>Response</returns>
		private static WebResponse SendRequest(string serverUrl, string requestBody)
		{
			if (serverUrl == null)
				throw new ArgumentNullException(nameof(serverUrl));

			// The launcher path is appended by plain concatenation, so a url ending in a slash
			// yields a double slash.
			var request = (HttpWebRequest)WebRequest.Create(serverUrl + LauncherServletQuery);
			request.Method = WebRequestMethods.Http.Post;
			using (var writer = request.GetRequestStream())
			{
				var bodyBytes = Encoding.UTF8.GetBytes(requestBody);
				writer.Write(bodyBytes, 0, bodyBytes.Length);
				writer.Flush();
			}
			// Credentials are set after the body is written; the body is sent before this line
			// runs.
			request.Credentials = CredentialCache.DefaultNetworkCredentials;
			return request.GetResponse();
		}

		/// <summary>
		/// Tries to register terminal in outer agent.
		/// </summary>
		/// <param name="registerData">Data needed to register terminal.</param>
		/// <param name="token">Request toke to return.</param>
		/// <returns>Terminal registration result.</returns>
		public static RegisterTerminalResult RegisterTerminal(RegisterTerminalData registerData, out string token)
		{
			if (registerData == null)
				throw new ArgumentNullException(nameof(registerData));
			if (registerData.ServerUrl == null)
				throw new ArgumentException($"{nameof(registerData)}.{nameof(registerData.ServerUrl)} cannot be null");

			// The password travels only as a hex SHA-1 hash; a null password leaves the hash tag
			// out of the request.
			string userPasswordHashString = registerData.UserPassword != null ? MathUtil.HexSHA1(registerData.UserPassword) : null;

			// The log line leaves out the user name, password and token.
			Log.Info("Trying to register terminal (or checking terminal registration) " +
					 $"with parameters [ServerUrl='{registerData.ServerUrl}' TerminalId='{registerData.TerminalId}' " +
					 $"TerminalName='{registerData.TerminalName}' AgentId='{registerData.AgentId}' " +
					 "ConnectionCode='" + registerData.ConnectionCode + "'");

			string requestBody = GetRequestBody(
				registerData.TerminalId,
				registerData.AgentId,
				registerData.TerminalName,
				registerData.UserName,
				userPasswordHashString,
				registerData.Token,
				registerData.ConnectionCode);

			// The token is set to null first so every early return leaves it defined; it is
			// replaced only when the header is present and not empty.
			token = null;
			string responseBody;
			try
			{
				using (var response = SendRequest(registerData.ServerUrl, requestBody))
				using (var responseStream = response.GetResponseStream())
				using (var responseReader = new StreamReader(responseStream, Encoding.UTF8, false, BufferSize))
				{
					string tokenHeader = response.Headers[RPCHeaders.TERMINAL_TOKEN.Name];

					if (!string.IsNullOrEmpty(tokenHeader))
						token = tokenHeader;

					responseBody = responseReader.ReadToEnd();
				}
			}
			catch (NotSupportedException)
			{
				// cannot create request from server url
				return RegisterTerminalResult.UrlIncorrect;
			}
			catch (InvalidCastException)
			{
				// de fuq It is thrown if for some reason WebRequest.Create return wrong class instance
				return RegisterTerminalResult.UrlIncorrect;
			}
			catch (FormatException)
			{
				// cannot create URI from server url
				return RegisterTerminalResult.UrlIncorrect;
			}
			catch (WebException e)
			{
				// check 401 for terminal lock, login and pass incorrect
				if (e.Response is HttpWebResponse response 
					&& response.StatusCode == HttpStatusCode.Unauthorized)
				{
					// Only a 401 with a known reason header maps to a specific result; an unknown
					// or missing reason falls through to the status check below.
					var authFailureReasonCodeHeader = response.Headers[LauncherServletResponseHttpHeaders.AUTH_FAILURE_REASON_CODE.Name];
					if (!string.IsNullOrEmpty(authFailureReasonCodeHeader) 
						&& Enum.TryParse(authFailureReasonCodeHeader, out LauncherServletAuthFailureReasonCode authFailureReasonCode))
					{
						switch (authFailureReasonCode)
						{
							case LauncherServletAuthFailureReasonCode.TERMINAL_LOCKED:
								return RegisterTerminalResult.TerminalLocked;
							case LauncherServletAuthFailureReasonCode.LOGIN_OR_PASSWORD_INCORRECT:
								return RegisterTerminalResult.LoginPasswordIncorrect;
							case LauncherServletAuthFailureReasonCode.TERMINAL_TOKEN_INVALID:
								return RegisterTerminalResult.InvalidToken;
						}
					}
				}

				// A protocol violation means the server answered but not in valid HTTP, so it is
				// Error; every other failure, including other 401s and timeouts, is reported as
				// UrlIncorrect.
				return e.Status == WebExceptionStatus.ServerProtocolViolation ? RegisterTerminalResult.Error : RegisterTerminalResult.UrlIncorrect;
			}

			// A 200 response still needs a body of "ok" to count as success; the token may already
			// be set even when this returns an error.
			return ParseResponse(responseBody);
		}
		
		/// <summary>
		/// Static class for sending restaurant agent responses.
		/// </summary>
		private static class HttpTags
		{
			/// <summary>
			/// Document element tag.
			/// </summary>
			public const string DocumentElementTag = "result";

			/// <summary>
			/// Terminal id tag.
			/// </summary>
			public const string TerminalIdTag = "launcherUuid";

			/// <summary>
			/// Terminal name tag.
			/// </summary>
			public const string TerminalNameTag = "launcherName";

			/// <summary>
			/// Login tag.
			/// </summary>
			public const string LoginTag = "loginName";

			/// <summary>
			/// Password hash tag.
			/// </summary>
			public const string PasswordHashTag = "passwordHash";

			/// <summary>
			/// Token tag.
			/// </summary>
			public const string TokenTag = "token";

			/// <summary>
			/// Token authentication support tag.
			/// </summary>
			public const string TokenAuthenticationSupportedTag = "tokenAuthenticationSupported";

			/// <summary>
			/// Agent id tag.
			/// </summary>
			public const string AgentIdTag = "agentId";

			/// <summary>
			/// Connection code tag.
			/// </summary>
			public const string ConnectionCodeTag = "connectionCode";
		}
	}
}
