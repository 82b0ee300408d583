/*
 * A class-based enumeration of four inventory steps, each with a string name and an ordinal from 0
 * to 3. Unlike the localizable enumerations in this namespace, it has no resource id, and ToString
 * returns the name.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("IncomingInventoryStep")]
    [Brarovo.Framework.Data.EnumClassAttribute()]
    public class IncomingInventoryStep
    {
        /// <summary>
        /// Неинициализированное значение
        /// </summary>
        public static readonly IncomingInventoryStep INVALID = new IncomingInventoryStep("INVALID", 0);

        /// <summary>
        /// Первый шаг учета
        /// </summary>
        public static readonly IncomingInventoryStep FIRST = new IncomingInventoryStep("FIRST", 1);

        /// <summary>
        /// Второй шаг учета
        /// </summary>
        public static readonly IncomingInventoryStep SECOND = new IncomingInventoryStep("SECOND", 2);

        /// <summary>
        /// Третий шаг учета
        /// </summary>
        public static readonly IncomingInventoryStep THIRD = new IncomingInventoryStep("THIRD", 3);

        /// <summary>
        /// Ordinals follow declaration order, from INVALID at 0 to THIRD at 3, so comparisons such
        /// as SECOND.Step &gt; FIRST.Step order the steps.
        /// </summary>
        private readonly int step;

        private readonly string __value;

        /// <summary>
        /// Private, so these four are the only instances and can be compared by reference.
        /// </summary>
        private IncomingInventoryStep(string __value, int step)
        {
            this.__value = __value;
            this.step = step;
        }

        /// <summary>
        /// Exact name match. Null or any other text throws ArgumentException rather than returning
        /// INVALID.
        /// </summary>
        public static IncomingInventoryStep Parse(string value)
        {
            switch (value) {
                case "INVALID": return INVALID;
                case "FIRST": return FIRST;
                case "SECOND": return SECOND;
                case "THIRD": return THIRD;
                default: throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a new array on each call, listed in ascending Step order.
        /// </summary>
        public static IncomingInventoryStep[] VALUES
        {
            get
            {
                return new IncomingInventoryStep[]
                {
                    INVALID,
                    FIRST,
                    SECOND,
                    THIRD
                };
            }
        }

        public string _Value
        {
            get
            {
                return __value;
            }
        }

        /// <summary>
        /// Returns the same text as _Value, so concatenation and formatting show the name, for
        /// example FIRST.
        /// </summary>
        public override string ToString()
        {
        	return __value;
        }

        public int Step 
        {
            get
            {
                return step;
            }        
        }
    }
}
