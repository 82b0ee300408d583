using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using IxteMex.Api.Delivery.ConnectionCode;

namespace Brarovo.Common.Services.ConnectionCode
{
    /// <summary>
    /// Client of the connection-code service: redeems the numeric code staff enter for the terminal
    /// it was issued to (its id, agent id and server address).
    /// </summary>
    public static class ConnectionCodeService
    {
        /// <summary>
        /// The appSettings key of the program's config file that holds the service's address.
        /// </summary>
        public const string ServiceUrlSettingKey = "ConnectionCodeServiceUrl";

        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The address the code is posted to; read from the program's appSettings
        /// (<see cref="ServiceUrlSettingKey"/>), null when the config names none.
        /// </summary>
        public static string ServiceUrl { get; set; } = ReadServiceUrlSetting();

        /// <summary>
        /// Posts the code as a CodePopRequest and reads the TerminalInfo the service answers. Null
        /// on failure, with <paramref name="failReason"/> telling why; None on success.
        /// </summary>
        public static TerminalInfo GetTerminalInfo(string code, out ConnectionCodeServiceFailReason failReason)
        {
            // A code is a number; any other text cannot name an issued code.
            if (!int.TryParse(code, NumberStyles.None, CultureInfo.InvariantCulture, out var number))
            {
                failReason = ConnectionCodeServiceFailReason.CodeNotFound;
                return null;
            }
            if (string.IsNullOrEmpty(ServiceUrl))
            {
                failReason = ConnectionCodeServiceFailReason.ServiceUnavailable;
                return null;
            }

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(ServiceUrl);
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                request.Timeout = (int)RequestTimeout.TotalMilliseconds;
                var body = Encoding.UTF8.GetBytes(JsonHelper.ToJson(new CodePopRequest(number)));
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    var terminalInfo = JsonHelper.FromJson<TerminalInfo>(reader.ReadToEnd());
                    failReason = terminalInfo == null
                        ? ConnectionCodeServiceFailReason.UnexpectedError
                        : ConnectionCodeServiceFailReason.None;
                    return terminalInfo;
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse response)
            {
                using (response)
                {
                    failReason = ToFailReason(response.StatusCode);
                }
                return null;
            }
            catch (WebException)
            {
                // No answer at all: refused, timed out, name not resolved.
                failReason = ConnectionCodeServiceFailReason.ServiceUnavailable;
                return null;
            }
        }

        private static ConnectionCodeServiceFailReason ToFailReason(HttpStatusCode status)
        {
            switch (status)
            {
                case HttpStatusCode.NotFound:
                    return ConnectionCodeServiceFailReason.CodeNotFound;
                case HttpStatusCode.Conflict:
                case HttpStatusCode.Gone:
                    return ConnectionCodeServiceFailReason.CodeWasUsed;
                case HttpStatusCode.BadGateway:
                case HttpStatusCode.ServiceUnavailable:
                case HttpStatusCode.GatewayTimeout:
                    return ConnectionCodeServiceFailReason.ServiceUnavailable;
                default:
                    return (int)status >= 500
                        ? ConnectionCodeServiceFailReason.InternalServiceError
                        : ConnectionCodeServiceFailReason.UnexpectedError;
            }
        }

        private static string ReadServiceUrlSetting()
        {
            var configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (string.IsNullOrEmpty(configFile) || !File.Exists(configFile))
            {
                return null;
            }
            return XDocument.Load(configFile).Root?.Element("appSettings")?.Elements("add")
                .FirstOrDefault(e => (string)e.Attribute("key") == ServiceUrlSettingKey)?
                .Attribute("value")?.Value;
        }
    }
}
