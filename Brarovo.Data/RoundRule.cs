/*
 * Pairs a required RoundMode with a decimal Precision; the class only stores the two values and
 * does no rounding itself.
 */
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    [DataClass("RoundRule")]
    public class RoundRule
    {
        protected RoundRule()
        {
        }

        public RoundRule(RoundMode roundMode, Decimal precision)
        {
            this.roundMode = roundMode;
            this.precision = precision;
        }

        [NotNullField]
        private RoundMode roundMode;
        public RoundMode RoundMode
        {
            get { return this.roundMode; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", @"Unable to assign null to property marked as NotNull");
                }
                this.roundMode = value;
            }
        }
        
        /// <summary>
        /// Defaults to 0 when not set. The protected constructor leaves it at 0 and leaves
        /// roundMode null, even though the RoundMode setter would reject null.
        /// </summary>
        [HasDefaultValue]
        private Decimal precision;
        public Decimal Precision
        {
            get { return this.precision; }
            set { this.precision = value; }
        }
    }
}
