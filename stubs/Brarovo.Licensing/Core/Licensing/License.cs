// Stand-in for the licence the client has loaded (what ILicenseServiceClient.GetLicense returns).
using System.Text;

namespace Brarovo.Licensing.Core.Licensing
{
    public sealed class License
    {
        public string SerialNumber { get; set; }

        public string CompanyName { get; set; }

        public int? CrmOrganizationId { get; set; }

        /// <summary>
        /// The hardware id the licence is bound to.
        /// </summary>
        public string HwId { get; set; }

        /// <summary>
        /// The licence's fields, one a line; empty when none is set.
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder();
            Append(text, "Serial number", SerialNumber);
            Append(text, "Company", CompanyName);
            Append(text, "CRM organization", CrmOrganizationId?.ToString());
            Append(text, "Hardware id", HwId);
            return text.ToString();
        }

        private static void Append(StringBuilder text, string name, string value)
        {
            if (value != null)
            {
                text.Append(name).Append(": ").AppendLine(value);
            }
        }
    }
}
