/*
 * Turns one bank transaction's details and its string extension map into a fiscal tag 1235 that
 * holds the child tags 1236, 1237 and 1238. BuildFiscalTag calls one builder per child. Each
 * builder reads the ffdPaymentMethodCode extension and returns either an '&'-joined key=value
 * string or null. Only non-null results become child tags. Builders 1237 and 1238 pick their
 * fields by the method code, and AppendField drops null or empty values, so a builder that
 * appended nothing returns null through BuildOrNull. The class is static and keeps no state beyond
 * its constants.
 */
using System.Collections.Generic;
using System.Text;
using Brarovo.Data;
using Brarovo.CashServer.Services.Extensions;
namespace Brarovo.CashServer.Services.Data.Payment
{
    // Маппинг расширений банковской транзакции в ФФД-теги (СТ 1235, 1236, 1237, 1238).
    internal static class BankTransactionDetailsFfdMapper
    {
        private const int TagNonCashPaymentInfo = 1235;
        private const int TagPaymentMethodSign = 1236;
        private const int TagNonCashPaymentId = 1237;
        private const int TagNonCashPaymentDetails = 1238;

        /// <summary>
        /// Build1237 and Build1238 compare these with the ffdPaymentMethodCode extension by exact
        /// string equality, so a value such as "03" or " 3" matches none of them.
        /// </summary>
        private const string MethodNps = "1";        // НСПК
        private const string MethodIps = "2";        // ИПС
        private const string MethodSbp = "3";        // СБП
        private const string MethodMultiQr = "4";    // МультиQR
        private const string MethodPayQr = "5";      // PayQR
        private const string MethodCbdc = "6";       // ЦФА/ЦБДЦ
        private const string MethodEWallet = "7";    // ЭСП/ЭСС

        /// <summary>
        /// Extension keys for the bank identifiers that fill the bacq and bpay fields of tag 1238.
        /// Which keys are read depends on the method code.
        /// </summary>
        private const string KeyAcquirerBankBic = "acquirerBankBic";
        private const string KeyCardIssuerBankBic = "cardIssuerBankBic";
        private const string KeyPayerBankBic = "payerBankBic";
        private const string KeyRecipientBankBic = "recipientBankBic";

        // Собирает тег 1235 и вложенные 1236, 1237, 1238.
        // Возвращает null, если ни один вложенный тег не сформирован.
        public static FiscalTag BuildFiscalTag(IBankTransactionDetails details)
        {
            // A null details gives no tag at all rather than an empty container.
            if (details == null) return null;

            // The extension map may be null; GetExtension then returns null for every key.
            var ext = details.Extensions;
            var subTags = new List<FiscalTag>(3);

            var v1236 = Build1236(ext);
            if (v1236 != null) subTags.Add(new FiscalTag(TagPaymentMethodSign, v1236, null));

            var v1237 = Build1237(details, ext);
            if (v1237 != null) subTags.Add(new FiscalTag(TagNonCashPaymentId, v1237, null));

            var v1238 = Build1238(details, ext);
            if (v1238 != null) subTags.Add(new FiscalTag(TagNonCashPaymentDetails, v1238, null));

            // Returns null only when all three builders returned null. Otherwise the container
            // holds the non-null children in 1236, 1237, 1238 order. For example, with no method
            // code but a channel code set, the container holds only 1238.
            if (subTags.Count == 0) return null;

            return new FiscalTag(TagNonCashPaymentInfo, null, subTags);
        }

        /// <summary>
        /// The method code is passed through unchanged, so tag 1236 appears whenever the key holds
        /// a non-null value, whatever that value is.
        /// </summary>
        private static string Build1236(Dictionary<string, string> ext) =>
            GetExtension(ext, "ffdPaymentMethodCode");

        private static string Build1237(IBankTransactionDetails d, Dictionary<string, string> ext)
        {
            var method = GetExtension(ext, "ffdPaymentMethodCode");

            // Codes 6 and 7, a missing code and any unknown code all give null, so no 1237 child
            // is made. Codes 1, 2 and 5 share the card layout.
            switch (method)
            {
                case MethodNps:
                case MethodIps:
                    return BuildAcquiring1237(d, ext);
                case MethodSbp:
                    return BuildSbp1237(d, ext);
                case MethodMultiQr:
                    return BuildMultiQr1237(d, ext);
                case MethodPayQr:
                    return BuildPayQr1237(d, ext);
                case MethodCbdc:
                    // ЦФА/ЦБДЦ — 1237 не формируется.
                    return null;
                case MethodEWallet:
                    // ЭСП/ЭСС — 1237 не формируется.
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gives the same result as BuildPayQr1237: both format InitiatedAt and hand off to
        /// BuildCard1237.
        /// </summary>
        private static string BuildAcquiring1237(IBankTransactionDetails d, Dictionary<string, string> ext)
        {
            // rrn, mid, tid, acq берём из details, psid — из ffdPaymentSystemCode,
            // либо мапится из PaymentSystem.
            return BuildCard1237(
                FormatFfdDateTime(d.InitiatedAt), d, ext);
        }

        private static string BuildPayQr1237(IBankTransactionDetails d, Dictionary<string, string> ext) =>
            BuildCard1237(FormatFfdDateTime(d.InitiatedAt), d, ext);

        // Собирает content для 1237 из полей карточной операции (НСПК/ИПС/PayQR).
        private static string BuildCard1237(string date, IBankTransactionDetails d, Dictionary<string, string> ext)
        {
            // Fields go in a fixed order and empty ones are skipped. For example, with no
            // parseable date, PaymentSystem "visa", Rrn "R1" and the other fields empty, the
            // result is "psid=4&rrn=R1".
            var sb = new StringBuilder();
            AppendField(sb, "date", date);
            AppendField(sb, "psid", MapPsidToFfd(d.PaymentSystem, ext));
            AppendField(sb, "rrn", d.Rrn);
            AppendField(sb, "mid", d.MerchantId);
            AppendField(sb, "tid", d.TerminalId);
            AppendField(sb, "acq", d.AcquirerId);
            return BuildOrNull(sb);
        }

        private static string BuildSbp1237(IBankTransactionDetails d, Dictionary<string, string> ext)
        {
            var sb = new StringBuilder();
            // If InitiatedAt does not parse, FormatFfdDateTime gives null and the date field is
            // dropped. With ProviderTransactionId "T1" the result is then just "trxid=T1".
            AppendField(sb, "date", FormatFfdDateTime(d.InitiatedAt));
            AppendField(sb, "trxid", d.ProviderTransactionId);
            return BuildOrNull(sb);
        }

        private static string BuildMultiQr1237(IBankTransactionDetails d, Dictionary<string, string> ext)
        {
            var sb = new StringBuilder();
            AppendField(sb, "date", FormatFfdDateTime(d.InitiatedAt));
            // Same layout as the SBP case, but the transaction id goes under the key trn instead
            // of trxid.
            AppendField(sb, "trn", d.ProviderTransactionId);
            return BuildOrNull(sb);
        }

        private static string Build1238(IBankTransactionDetails d, Dictionary<string, string> ext)
        {
            var method = GetExtension(ext, "ffdPaymentMethodCode");
            var sb = new StringBuilder();

            // A non-empty channel code extension wins. Otherwise PaymentChannel is mapped, so
            // "ecommerce" becomes "2", and an unrecognised channel leaves pc out.
            var pc = NullIfEmpty(GetExtension(ext, "ffdPaymentChannelCode")) ??
                     MapPaymentChannelToFfd(d.PaymentChannel);
            AppendField(sb, "pc", pc);

            var pt = GetExtension(ext, "ffdPaymentToolCode");
            AppendField(sb, "pt", pt);

            // Since pc and pt are appended before this branch, every layout starts with them when
            // they are set.
            if (method == MethodSbp)
            {
                // SBP reads only the recipient and payer keys and never falls back to the acquirer
                // or card issuer keys.
                AppendField(sb, "bacq", GetExtension(ext, KeyRecipientBankBic));
                AppendField(sb, "bpay", GetExtension(ext, KeyPayerBankBic));
                return BuildOrNull(sb);
            }

            if (method == MethodMultiQr)
            {
                // Each side prefers the recipient or payer key and falls back to the card-style
                // key when the first is missing or empty. For example, an empty recipientBankBic
                // and an acquirerBankBic of "B1" give bacq=B1.
                var bacq = NullIfEmpty(GetExtension(ext, KeyRecipientBankBic)) ??
                           GetExtension(ext, KeyAcquirerBankBic);
                var bpay = NullIfEmpty(GetExtension(ext, KeyPayerBankBic)) ??
                           GetExtension(ext, KeyCardIssuerBankBic);
                AppendField(sb, "bacq", bacq);
                AppendField(sb, "bpay", bpay);
                return BuildOrNull(sb);
            }

            // НСПК, ИПС, PayQR (карточные)
            AppendField(sb, "auth", d.AuthCode);
            // Besides codes 1, 2 and 5, this card path (auth, then both bank keys) is also taken
            // for codes 6 and 7, a missing code and unknown codes. So tag 1238 can still be
            // produced where 1237 is not.
            AppendField(sb, "bacq", GetExtension(ext, KeyAcquirerBankBic));
            AppendField(sb, "bpay", GetExtension(ext, KeyCardIssuerBankBic));
            return BuildOrNull(sb);
        }

        // Сборка content из пар key=value через &. Пустые значения пропускаются.
        private static string BuildOrNull(StringBuilder sb) =>
            sb.Length > 0 ? sb.ToString() : null;

        private static void AppendField(StringBuilder sb, string key, string value)
        {
            // A null or empty value adds nothing, not even a separator, so no key ever appears
            // with an empty value.
            if (string.IsNullOrEmpty(value)) return;
            // The '&' is written only before a field that follows another, so the result never
            // starts or ends with a separator.
            if (sb.Length > 0) sb.Append('&');
            sb.Append(key).Append('=').Append(value);
        }

        private static string MapPsidToFfd(string paymentSystem, Dictionary<string, string> ext)
        {
            // ffdPaymentSystemCode имеет приоритет, если передан готовый PSID.
            var explicitPsid = GetExtension(ext, "ffdPaymentSystemCode");
            // An empty explicit code counts as missing and falls through to the switch.
            if (!string.IsNullOrEmpty(explicitPsid)) return explicitPsid;

            // Иначе мэппим только известные тикеры платёжной системы; прочие → null.
            switch (paymentSystem)
            {
                // Matching is exact and case-sensitive, so "Visa" or a null PaymentSystem reaches
                // default and yields null.
                case "mir":        return "22";
                case "visa":       return "4";
                case "mastercard": return "5";
                case "unionpay":   return "6";
                default:           return null;
            }
        }

        /// <summary>
        /// Only these two exact strings map. Anything else, including null, gives null, and
        /// Build1238 then omits pc.
        /// </summary>
        private static string MapPaymentChannelToFfd(string paymentChannel) => paymentChannel switch
        {
            "face_to_face" => "1",
            "ecommerce" => "2",
            _ => null
        };

        // Форматирует nullable string (из IBankTransactionDetails) в ISO 8601 seconds.
        private static string FormatFfdDateTime(string value) =>
            value.TryParseDateTime(out var dt) ? dt.ToIso8601Seconds() : null;

        private static string NullIfEmpty(string s) => string.IsNullOrEmpty(s) ? null : s;
        /// <summary>
        /// A null map and an absent key both give null, which the builders treat as an unset field.
        /// </summary>
        private static string GetExtension(Dictionary<string, string> extensions, string key) =>
            extensions != null && extensions.TryGetValue(key, out var v) ? v : null;
    }
}
