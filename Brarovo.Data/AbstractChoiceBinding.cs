using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Base for modifier bindings. Both amounts start at 0 and are not range-checked here.
    /// </summary>
    [DataClass("AbstractChoiceBinding")]
    public abstract class AbstractChoiceBinding
    {
        private ProductTreeEntity modifier;
        [HasDefaultValue]
        private int defaultAmount;
        [HasDefaultValue]
        private int freeOfChargeAmount;

        /// <summary>
        /// Leaves Modifier null and both amounts at 0.
        /// </summary>
        protected AbstractChoiceBinding()
        {
        }

        protected AbstractChoiceBinding(ProductTreeEntity modifier)
        {
            this.modifier = modifier;
        }

        /// <summary>
        /// Модификатор, отбираемый в честь выбора
        /// </summary>
        public ProductTreeEntity Modifier
        {
            get { return modifier; }
            set { modifier = value; }
        }

        /// <summary>
        /// Количество единиц модификатора, отбираемое по умолчанию, при выборе данной привязки
        /// </summary>
        public int DefaultAmount
        {
            get { return defaultAmount; }
            set { defaultAmount = value; }
        }

        /// <summary>
        /// Количество единиц модификатора, бесплатно отбираемое, при выборе данной привязки
        /// </summary>
        public int FreeOfChargeAmount
        {
            get { return freeOfChargeAmount; }
            set { freeOfChargeAmount = value; }
        }
    }
}
