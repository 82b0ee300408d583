/*
 * Adapts a cash-server measuring unit for print templates: Name and FullName pass through live,
 * and Kind is converted on each read.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class MeasuringUnit : RF.IMeasuringUnit
    {
        [NotNull]
        private readonly IMeasuringUnit measuringUnit;

        internal MeasuringUnit([NotNull] IMeasuringUnit measuringUnit)
        {
            if (measuringUnit is null)
                throw new ArgumentNullException(nameof(measuringUnit));
            
            this.measuringUnit = measuringUnit;
        }
        
        public string Name => measuringUnit.Name;
        public string FullName => measuringUnit.FullName;
        /// <summary>
        /// Throws ArgumentOutOfRangeException for a kind outside the five mapped in EnumConverters.
        /// </summary>
        public RF.MeasuringUnitKind Kind => measuringUnit.Kind.Convert();
    }
}
