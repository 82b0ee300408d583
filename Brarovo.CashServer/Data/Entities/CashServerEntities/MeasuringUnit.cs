/*
 * Wraps an RMS measure unit. ConvertFrom reads the persisted fields, the localizable name and full
 * name, and the code, then classifies the unit into MeasuringUnitKind by checking it against the
 * system units. Name and FullName return the values of the localizable strings. ConvertTo goes the
 * other way but sends only the Id, so none of the names, code or kind are written back.
 */
namespace Brarovo.CashServer.Data.Entities.CashServerEntities {
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;

    using RmsMeasuringUnit = Brarovo.Data.MeasureUnit;

    [ServerRootEntity]
    public sealed class MeasuringUnit : ServerEntity, IRmsAssignable<RmsMeasuringUnit>, IRmsCompatible<RmsMeasuringUnit>, IMeasuringUnit {
        public MeasuringUnit() {
        }

        private LocalizableString name;
        private LocalizableString fullName;
        private MeasuringUnitKind kind;
        private string code;

        public string Name => name.Value;

        public string FullName => fullName.Value;

        public MeasuringUnitKind Kind => kind;

        public string Code => code;

        public void ConvertFrom(RmsMeasuringUnit source, IDeserializationContext cache) {
            ReadPersistedEntityFields(source);

            // The name and full name are kept as LocalizableString, and the public properties
            // expose only their Value.
            name = LocalizableString.FromLocalizableValue(source.Name);
            fullName = LocalizableString.FromLocalizableValue(source.FullName);
            code = source.Code;
            kind = ConvertMeasuringUnitKind(source);
        }

        public RmsMeasuringUnit ConvertTo() {
            // Only the Id is set, so every other property of the returned RMS unit keeps its
            // default.
            return new RmsMeasuringUnit { Id = Id};
        }

        /// <summary>
        /// Checks the system units in a fixed order and returns the first match; any unit that is
        /// none of the four becomes Custom.
        /// </summary>
        private static MeasuringUnitKind ConvertMeasuringUnitKind(RmsMeasuringUnit source)
        {
            if (source.IsSystemMeasuringUnit(Brarovo.Data.SystemMeasureUnit.Kilogramm)) {
                return MeasuringUnitKind.Kilogram;
            }

            if (source.IsSystemMeasuringUnit(Brarovo.Data.SystemMeasureUnit.Piece)) {
                return MeasuringUnitKind.Piece;
            }

            if (source.IsSystemMeasuringUnit(Brarovo.Data.SystemMeasureUnit.Meter)) {
                return MeasuringUnitKind.Meter;
            }

            if (source.IsSystemMeasuringUnit(Brarovo.Data.SystemMeasureUnit.Liter)) {
                // The RMS Liter unit maps to the Litre kind.
                return MeasuringUnitKind.Litre;
            }

            return MeasuringUnitKind.Custom;
        }
    }
}
