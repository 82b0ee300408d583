/*
 * Rewrites class-name attributes that name the Brarovo.CashServer assembly so that they name
 * Brarovo.CashServer.Data instead. There are three passes: elements under discounts, elements
 * under payments, and elements anywhere in the order whose class is AuthData in the old assembly.
 * Each pass collects attributes through FindAllElements and TryGetClassNameAttribute. The assembly
 * suffix is then rewritten with the same regex.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    /// <summary>
    /// Началась раскладка проекта на отдельные сборки &lt; CashServer.Data = данные, логика данных &gt;,
    /// Поэтому классы данных, которые до этого лежали в основной сборке переносятся  в сборку CashServer.Data
    /// Из-за этого требуется сменить деталь для сериализации объекта &lt; Brarovo.CashServer &gt; на &lt;Brarovo.CashServer.Data&gt;
    /// </summary>
    internal class RMS57179DataClassesMoveToSeparateAssembly : IEntityUpdateRule
    {
        private const string DiscountsElementName = "discounts";
        private const string PaymentsElementName = "payments";
        /// <summary>
        /// The lookahead (?!\S) only accepts a match followed by whitespace or the end of the
        /// string. So ", Brarovo.CashServer" matches, while ", Brarovo.CashServer.Data" and ",
        /// Brarovo.CashServer," do not. For example, "A.B, Brarovo.CashServer" becomes "A.B,
        /// Brarovo.CashServer.Data", and a second run does not produce .Data.Data.
        /// </summary>
        private static readonly Regex CashServerAssemblyPattern = new Regex(@", Brarovo.CashServer(?!\S)", RegexOptions.Compiled);

        public int Number => 72;

        public string Apply(XElement xml, string sourceType)
        {
            var discounts = xml.Element(DiscountsElementName);
            // A missing attribute becomes an empty string, which never matches. A missing
            // discounts element makes the chain null, and ?? turns it into an empty sequence, so
            // the loop does nothing.
            var discountItems = discounts?.FindAllElements(el => CashServerAssemblyPattern.IsMatch(el.TryGetClassNameAttribute()?.Value ?? string.Empty), true)
                .Select(el => el.TryGetClassNameAttribute()) ?? Enumerable.Empty<XAttribute>();
            foreach(var discountItem in discountItems)
            {
                // The null check guards against elements for which TryGetClassNameAttribute
                // returns no attribute.
                if (discountItem != null)
                    discountItem.Value = CashServerAssemblyPattern.Replace(discountItem.Value, ", Brarovo.CashServer.Data");
            }

            var payments = xml.Element(PaymentsElementName);
            // This pass repeats the discounts pass, but for the subtree under payments.
            var paymentItems = payments?.FindAllElements(el => CashServerAssemblyPattern.IsMatch(el.TryGetClassNameAttribute()?.Value ?? string.Empty), true)
                .Select(el => el.TryGetClassNameAttribute()) ?? Enumerable.Empty<XAttribute>();
            foreach(var paymentItem in paymentItems)
            {
                if (paymentItem != null)
                    paymentItem.Value = CashServerAssemblyPattern.Replace(paymentItem.Value, ", Brarovo.CashServer.Data");
            }

            // This pass searches the whole entity, not one subtree, and selects only elements that
            // IsClass matches against the full AuthData class name in the old assembly.
            var authDataElements = xml.FindAllElements(el => el.IsClass("Brarovo.CashServer.Data.AuthData, Brarovo.CashServer"), true)
                .Select(el => el.TryGetClassNameAttribute());
            foreach (var authData in authDataElements)
            {
                if (authData != null)
                    authData.Value = CashServerAssemblyPattern.Replace(authData.Value, ", Brarovo.CashServer.Data");
            }

            return sourceType;
        }

        public string[] SourceTypes { get; } =
        {
            "Brarovo.CashServer.Data.Orders.CommonOrder",
            "Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
        };
    }
}
