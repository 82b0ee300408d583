/*
 * Holds an optional decimal level next to an obsolete flag about whether a value was assigned.
 * Value and the flag are stored independently: the constructor takes both, and the parameterless
 * constructor leaves Value null and the flag false.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("StoreLevelValue")]
    public class StoreLevelValue
    {
        private Decimal? value;

        /// <summary>
        /// Obsolete, so any use gives a compiler warning. Its state is separate from whether Value
        /// is null.
        /// </summary>
        [Obsolete("Deprecated in Java code")] private Boolean valueAssigned;


        #region Constructors

        public StoreLevelValue()
        {
        }

        public StoreLevelValue(Decimal? value, Boolean valueAssigned)
        {
            this.value = value;
            this.valueAssigned = valueAssigned;
        }

        #endregion

        #region Properties

        public Decimal? Value
        {
            get { return value; }
            set { this.value = value; }
        }

        [Obsolete("Deprecated in Java code")]
        public Boolean ValueAssigned
        {
            get { return valueAssigned; }
            set { valueAssigned = value; }
        }

        #endregion
    }
}
