/*
 * Server session for the delivery client: it hands the delivery client header, URL and timeout to
 * ServerSession and adds the terminal id, a fixed logged-in user id and the terminal token as
 * headers on each request.
 */
using System;
using System.Net;
using Brarovo.Data;

namespace IxteMex.Api.Delivery
{
    internal sealed class PluginServerSession : ServerSession
    {
        private const string DeliveryClientHeader = "DELIVERY";
        private const string BuiltInDeliveryUserId = @"'DeliveryUser'";

        private readonly Guid terminalId;
        private readonly string token;

        public PluginServerSession(string serverUrl, int serviceMethodTimeoutMilliseconds, Guid terminalId, string token) : base(DeliveryClientHeader, serverUrl, serviceMethodTimeoutMilliseconds, null, null)
        {
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            this.terminalId = terminalId;
            this.token = token;
        }

        protected override void SetCustomHeaders(HttpWebRequest request)
        {
            // Base headers are set first, then these three replace any same-named values; the
            // token is never null because the constructor rejects null.
            base.SetCustomHeaders(request);
            request.Headers[RPCHeaders.TERMINAL_ID.Name] = terminalId.ToString();
            request.Headers[RPCHeaders.FRONT_LOGGED_IN_USER_ID.Name] = BuiltInDeliveryUserId;
            request.Headers[RPCHeaders.TERMINAL_TOKEN.Name] = token;
        }
    }
}
