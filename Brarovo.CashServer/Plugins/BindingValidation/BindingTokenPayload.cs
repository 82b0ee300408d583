/*
 * Describes the JSON object that Newtonsoft.Json maps onto eight string properties. The attribute
 * strings, not the property names, fix which JSON keys are read, and any key missing from the JSON
 * leaves its property null.
 */
using Newtonsoft.Json;

namespace Brarovo.CashServer.Plugins.BindingValidation
{
    internal sealed class BindingTokenPayload
    {
        [JsonProperty("iss")]           public string Iss { get; set; }
        [JsonProperty("moduleId")]      public string ModuleId { get; set; }
        [JsonProperty("jti")]           public string Jti { get; set; }
        [JsonProperty("keyType")]       public string KeyType { get; set; }
        [JsonProperty("snkPublicKeyToken")]  public string SnkPublicKeyToken { get; set; }
        [JsonProperty("snkPublicKeySha256")] public string SnkPublicKeySha256 { get; set; }
        [JsonProperty("certSha256Fingerprint")] public string CertSha256Fingerprint { get; set; }
        [JsonProperty("certSubject")]   public string CertSubject { get; set; }
    }
}
