/*
 * Registers a terminal with a server, or re-checks an existing registration, by POSTing an XML
 * document to the server URL with "/launcher" appended. The outcome is mapped to a
 * RegisterTerminalResult. RegisterTerminal validates the input, hashes the password, builds the
 * body with GetRequestBody and sends it with SendRequest. It copies any token from a response
 * header into its out parameter and lets ParseResponse classify the body. Transport failures are
 * mapped from the exception: a bad URL, a 401 carrying a recognised reason header, a protocol
 * violation, or a network error otherwise.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Brarovo.Data;
using IxteMex.Api;
using Brarovo.Framework.Common;
using log4net;

namespace Brarovo.CashServer.Agent
{
	/// <summary>
	/// Mutable input bag with no validation of its own. RegisterTerminal requires only ServerUrl. A
	/// null UserName, UserPassword, TerminalName or ConnectionCode, or a null or empty Token, drops
	/// that element from the request. Both Guids are always written.
	/// </summary>
	public sealed class RegisterTerminalData
	{
		public string ServerUrl { get; set; }
		public string UserName { get; set; }
		/// <summary>
		/// Never sent as is. RegisterTerminal passes it through MathUtil.HexSHA1, and only that
		/// result goes into the passwordHash element.
		/// </summary>
		public string UserPassword { get; set; }

		/// <summary>
		/// Sent back to the server when non-empty. A token returned by the server arrives through
		/// RegisterTerminal's out parameter and is not written back into this property.
		/// </summary>
		public string Token { get; set; }

		public Guid AgentId { get; set; }
		public Guid TerminalId { get; set; }

		public string TerminalName { get; set; }
		/// <summary>
		/// Written as the connectionCode element when non-null, and logged as given.
		/// </summary>
		public string ConnectionCode { get; set; }
	}

	public static class TerminalRegistrator
	{
		/// <summary>
		/// Registers terminal using server by url
		/// </summary>
		/// <param name="registerData">Terminal registration data.</param>
		/// <param name="token">Terminal token.</param>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="registerData"/> is <see langword="null" />.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// <paramref name="registerData"/>.<see cref="RegisterTerminalData.ServerUrl" /> is <see langword="null" />.
		/// </exception>
		public static RegisterTerminalResult RegisterTerminal(RegisterTerminalData registerData, out string token)
		{
			// Checked before anything is logged or sent, so a null argument has no side effects.
			if (registerData == null)
				throw new ArgumentNullException(nameof(registerData));

			// ServerUrl is validated here with an ArgumentException on registerData. SendRequest's
			// own null check therefore never fires on this path.
			if (registerData.ServerUrl == null)
				throw new ArgumentException($"{nameof(registerData.ServerUrl)} cannot be null.", nameof(registerData));

			// Hashed once and reused for both the log line and the request body. A null password
			// gives a null hash, so no passwordHash element is written.
			var userPasswordHash = registerData.UserPassword != null ? MathUtil.HexSHA1(registerData.UserPassword) : null;
			// The hash is masked: "***" is logged when a hash exists. When the password is null,
			// nothing appears between the quotes, because concatenating null yields an empty
			// string.
			Log.Info("Trying to register terminal (or checking terminal registration) " +
				string.Format("with parameters [ServerUrl='{0}' TerminalId='{1}' ", registerData.ServerUrl, registerData.TerminalId) +
				string.Format("TerminalName='{0}' AgentId='{1}' ", registerData.TerminalName, registerData.AgentId) +
				"UserPasswordHash='" + (userPasswordHash != null ? "***" : null) + "' " +
				"ConnectionCode = '" + registerData.ConnectionCode + "'");

			string requestBody = GetRequestBody(registerData.TerminalId, registerData.AgentId,
				registerData.TerminalName, registerData.UserName, userPasswordHash,
				registerData.ConnectionCode,
				registerData.Token);

			// Set before the try block because the out parameter must be assigned on every return.
			// As a result, every failure path returns with token == null.
			token = null;

			string responseBody;
			try
			{
				// Disposal runs reader, then stream, then response. The header is read inside the
				// block so the response is still open.
				using (var response = SendRequest(registerData.ServerUrl, requestBody))
				using (var stream = response.GetResponseStream())
				using (var reader = new StreamReader(stream, Encoding.UTF8, false, BufferSize))
				{
					// A missing or empty header leaves token null. A token that is present is kept
					// even if ParseResponse later reports a failure.
					var responseToken = response.Headers.Get(RPCHeaders.TERMINAL_TOKEN.Name);
					if (!string.IsNullOrEmpty(responseToken))
					{
						token = responseToken;
					}
					responseBody = reader.ReadToEnd();
				}
			}
			catch (FormatException)
			{
				// Reached when the URL cannot be parsed, for example "not a url".
				// WebRequest.Create then throws UriFormatException, which derives from
				// FormatException.
				return RegisterTerminalResult.UrlIncorrect;
			}
			catch (WebException e)
			{
				// e.Response is null when no response arrived, such as a refused connection. The
				// as-cast covers both that case and non-HTTP responses.
				var httpWebResponse = e.Response as HttpWebResponse;
				if (httpWebResponse != null &&
					httpWebResponse.StatusCode == HttpStatusCode.Unauthorized)
				{
					var failureReasonRawString =
						httpWebResponse.Headers.Get(LauncherServletResponseHttpHeaders.AUTH_FAILURE_REASON_CODE.Name);

					LauncherServletAuthFailureReasonCode authFailureReasonCode;
					// Enum.TryParse is case-sensitive here, so the header must match a member name
					// exactly, such as "TERMINAL_LOCKED". A missing header or an unmatched value
					// falls through to the status check below.
					if (!string.IsNullOrEmpty(failureReasonRawString) &&
						Enum.TryParse(failureReasonRawString, out authFailureReasonCode))
					{
						// Only three reason codes are mapped. Any other parsed member leaves the
						// switch and falls through to the status check.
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
				// A 401 without a recognised reason reaches here with Status ProtocolError, so it
				// yields NetworkError, not ServerProtocolViolation.
				return e.Status == WebExceptionStatus.ServerProtocolViolation
					? RegisterTerminalResult.ServerProtocolViolation
					: RegisterTerminalResult.NetworkError;
			}
			// Reached only when the response was read without an exception. The out token has
			// already been set by then.
			return ParseResponse(responseBody);
		}

		#region Support methods
		/// <summary>
		/// Serves both as the StreamReader buffer size and as the initial StringBuilder capacity.
		/// The builder grows past it when needed.
		/// </summary>
		private const int BufferSize = 1024;

		/// <summary>
		/// Relative path to login servlet
		/// </summary>
		private const string LauncherServletQuery = "/launcher";
		/// <summary>
		/// Both result words are compared case-insensitively, so "OK" and "No_License" also match.
		/// </summary>
		private const string ResultOk = "ok";
		private const string ResultInvalidLicense = "no_license";

		/// <summary>
		/// Element names shared by request writing and response parsing. DocumentElementTag is the
		/// root name in both directions.
		/// </summary>
		private static class HttpTags
		{
			public const string DocumentElementTag = "result";
			public const string TerminalIdTag = "launcherUuid";
			public const string TerminalNameTag = "launcherName";
			public const string LoginTag = "loginName";
			public const string PasswordHashTag = "passwordHash";
			public const string TokenTag = "token";
			public const string TokenAuthenticationSupportedTag = "tokenAuthenticationSupported";
			public const string AgentIdTag = "agentId";
			public const string ConnectionCodeTag = "connectionCode";
		}

		private static readonly ILog Log = PluginContext.Log;

		
		/// <summary>
		/// A null value writes no element at all. An empty string still writes the element, just
		/// with no text.
		/// </summary>
		private static void WriteStringNode(XmlWriter writer, string nodeTagName, string nodeValue)
		{
			if (nodeValue == null)
				return;

			writer.WriteStartElement(nodeTagName);
			writer.WriteString(nodeValue);
			writer.WriteEndElement();   // End node
		}

		private static string GetRequestBody(
			Guid terminalId,
			Guid agentId,
			string terminalName,
			string userName,
			string userPasswordHash,
			string connectionCode,
			string token)
		{
			// OmitXmlDeclaration suppresses the declaration even though WriteStartDocument is
			// called. Encoding has no effect when writing to a StringBuilder, and the string is
			// encoded to UTF-8 bytes later in SendRequest. Because CheckCharacters is off,
			// characters invalid in XML are not rejected.
			var settings = new XmlWriterSettings
			{
				Encoding = Encoding.UTF8,
				CheckCharacters = false,
				CloseOutput = true,
				Indent = true,
				IndentChars = "\t",
				OmitXmlDeclaration = true
			};
			var result = new StringBuilder(BufferSize);
			using (var writer = XmlWriter.Create(result, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement(HttpTags.DocumentElementTag);
				// Element order is fixed: launcherUuid, passwordHash, loginName, token,
				// tokenAuthenticationSupported, launcherName, agentId, connectionCode.
				// Guid.ToString() gives the hyphenated lowercase form.
				WriteStringNode(writer, HttpTags.TerminalIdTag, terminalId.ToString());

				WriteStringNode(writer, HttpTags.PasswordHashTag, userPasswordHash);
				WriteStringNode(writer, HttpTags.LoginTag, userName);
				// An empty token is turned into null so that the element is omitted, exactly as
				// for a missing token.
				WriteStringNode(writer, HttpTags.TokenTag, string.IsNullOrEmpty(token) ? null : token);
				// Always sent. bool.ToString() yields "True" with a capital T.
				WriteStringNode(writer, HttpTags.TokenAuthenticationSupportedTag, true.ToString());

				WriteStringNode(writer, HttpTags.TerminalNameTag, terminalName);
				WriteStringNode(writer, HttpTags.AgentIdTag, agentId.ToString());
				WriteStringNode(writer, HttpTags.ConnectionCodeTag, connectionCode);
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
			}
			return result.ToString();
		}

		/// <summary>
		/// Classifies the body by the text of its root element. A root other than "result", or
		/// malformed XML, gives Error. "ok" gives Ok and "no_license" gives TerminalLocked. Any
		/// other text, including empty text, gives LoginPasswordIncorrect. For example,
		/// "&lt;result&gt;denied&lt;/result&gt;" maps to LoginPasswordIncorrect.
		/// </summary>
		private static RegisterTerminalResult ParseResponse(string responseBody)
		{
			try
			{
				var settings = new XmlReaderSettings
				{
					CheckCharacters = false,
					CloseInput = true,
					IgnoreComments = true,
					IgnoreWhitespace = true
				};

				using (var stringReader = new StringReader(responseBody))
				using (var reader = XmlReader.Create(stringReader, settings))
				{
					reader.MoveToElement();
					// Skips the declaration, comments and whitespace so that the reader rests on
					// the root element.
					reader.MoveToContent();
					if (reader.Name != HttpTags.DocumentElementTag)
						return RegisterTerminalResult.Error;

					// Reads only the text content directly inside the root, so a root holding
					// child elements yields little or no text and falls to LoginPasswordIncorrect.
					var value = reader.ReadString();
					if (String.Compare(value, ResultOk, StringComparison.InvariantCultureIgnoreCase) == 0)
						return RegisterTerminalResult.Ok;

					if (string.Compare(value, ResultInvalidLicense, StringComparison.InvariantCultureIgnoreCase) == 0)
						return RegisterTerminalResult.TerminalLocked;

					return RegisterTerminalResult.LoginPasswordIncorrect;
				}
			}
			catch (XmlException e)
			{
				Log.Warn("Couldn't parse response. " + e.Message);
				return RegisterTerminalResult.Error;
			}
		}

		//Sending request
		private static WebResponse SendRequest(string serverUrl, string requestBody)
		{
			if (serverUrl == null) throw new ArgumentNullException(nameof(serverUrl));
			// The cast assumes the URL resolves to an HTTP(S) request.
			var request = (HttpWebRequest)WebRequest.Create(serverUrl + LauncherServletQuery);
			request.Method = "POST";
			using (var stream = request.GetRequestStream())
			{
				// The body is sent as UTF-8 bytes with no byte order mark.
				var buffer = Encoding.UTF8.GetBytes(requestBody);
				stream.Write(buffer, 0, buffer.Length);
				stream.Flush();
			}
			//authentication
			request.Credentials = CredentialCache.DefaultNetworkCredentials;
			// HTTP error statuses such as 401 surface as a WebException, which RegisterTerminal
			// catches. The caller owns and disposes the returned response.
			return request.GetResponse();
		}
		#endregion
	}
}
