/*
 * Collects named values for a report template: settings classes fill it through the Add helpers,
 * and GetValue later reads a value back by its exact name. Add rejects a null name, a null value
 * and a name already present, so each name holds exactly one value. The helpers build derived
 * entries: a terminals flag becomes one of two fixed strings, a period becomes two keys, and
 * counteragents are wrapped through the WrapContext given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.Data.ReportSettings {
    public sealed class ReportTemplateSettings : ISettings {
        readonly WrapContext context;
        readonly Dictionary<String, Object> nameToValue = new Dictionary<string, object>();

        public ReportTemplateSettings(WrapContext context) {
            this.context = context;
        }

        public void AddTerminalsScope(string name, bool allTerminals) {
            this.Add(name, allTerminals ? "AllTerminals" : "CurrentTerminal");
        }

        public void AddDateTimePeriod(string name, DateTime begin, DateTime end) {
            // For the name "ReportInterval" this adds "ReportInterval.Begin" and
            // "ReportInterval.End"; calling it twice with the same name throws from Add.
            this.Add($"{name}.Begin", begin);
            this.Add($"{name}.End", end);
        }

        public void AddCounteragents(String name, IEnumerable<IUser> counteragents) {
            // Writes straight to the dictionary instead of through Add, so no null check runs on
            // the name; a repeated name still throws from Dictionary.Add.
            this.nameToValue.Add(name, counteragents.Select(user => context.WrapOrGetWrapped(user)).ToList());
        }

        public void Add(string name, object value) {
            if (name == null) {
                throw new ArgumentNullException(nameof(name));
            }
            if (value == null) {
                throw new ArgumentNullException(nameof(value));
            }
            // Checked before adding so a duplicate gets this message instead of the dictionary's
            // own exception.
            if (this.nameToValue.ContainsKey(name)) {
                throw new ArgumentOutOfRangeException(
                    nameof(name), name, $"Value with name '{name}' already added");
            }
            this.nameToValue.Add(name, value);
        }

        public object GetValue(string name) {
            if (name == null) {
                throw new ArgumentNullException(nameof(name));
            }
            Object value;
            // A name that was never added throws here instead of returning null.
            if (!this.nameToValue.TryGetValue(name, out value)) {
                throw new ArgumentOutOfRangeException(nameof(name), name, $"Value with name '{name}' does not exists");
            }
            return value;
        }
    }
}
