namespace Brarovo.Data
{
    public partial class ChequeSale
    {
        /// <summary>
        /// The line's FFD 1.2 marking data; null for a line that carries no marking code.
        /// </summary>
        private Ffd12ChequeSaleData ffd12;

        public Ffd12ChequeSaleData Ffd12
        {
            get { return ffd12; }
            set { ffd12 = value; }
        }
    }
}
