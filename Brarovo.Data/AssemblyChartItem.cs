using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /** Элемент сборочной карты соответствующий продукту с указанием количества продукта на входе и выходе */

    [DataClass( "AssemblyChartItem" )]
    [PublicAPI]
    public class AssemblyChartItem : AbstractProductChartItem
    {
        /**
         * Сборочная карта, в которую входит этот продукт
         */
        [NotNullField]
        AssemblyChart assemblyChart;

        /// <summary>
        /// Null unless assigned, since no constructor takes it.
        /// </summary>
        private StoreSpecification storeSpecification;

        /**
         * Спецификация размера продукта
         */
        private ProductSize productSizeSpecification;

        /** кол-во [кг - для массы и л. - для объема] [П1]*/
        [HasDefaultValue]
        decimal? amountIn1 = default( decimal );

        /** кол-во [шт.] [В1]*/
        [HasDefaultValue]
        decimal? amountOut1 = default( decimal );

        /** вес 1 ед. [кг]*/
        [HasDefaultValue]
        decimal? amountIn2 = default( decimal );

        /** кол-во в упаковках [шт.] [В2]*/
        [HasDefaultValue]
        decimal? amountOut2 = default( decimal );

        /** длина 1 ед. [м]*/
        [HasDefaultValue]
        decimal? amountIn3 = default( decimal );

        /** кол-во в упаковках [шт.] [В3]*/
        [HasDefaultValue]
        decimal? amountOut3 = default( decimal );

        /**
         * Кол-во в контейнерах [6]
         */
        [HasDefaultValue]
        decimal? packageCount = default( decimal );

        /// <summary>
        /// Null unless assigned, since no constructor takes it.
        /// </summary>
        private Guid? packageTypeId;

        [Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
        public AssemblyChartItem()
        {
        }

        /// <summary>
        /// Both assemblyChart and product are stored without the NotNull check that their setters
        /// apply.
        /// </summary>
        public AssemblyChartItem( Guid id, double sortWeight, Product product, decimal amountIn, decimal amountMiddle, decimal amountOut, AssemblyChart assemblyChart, ProductSize productSizeSpecification )
            :base( id, sortWeight, product, amountIn, amountMiddle, amountOut )
        {
            this.assemblyChart = assemblyChart;
            this.productSizeSpecification = productSizeSpecification;
        }

        /// <summary>
        /// ProductSizeSpecification stays null, and the sort weight comes from the base constructor
        /// that takes only the id.
        /// </summary>
        public AssemblyChartItem( Guid id, Product product, decimal amountIn, decimal amountMiddle, decimal amountOut, AssemblyChart assemblyChart )
            :base( id, product, amountIn, amountMiddle, amountOut )
        {
            this.assemblyChart = assemblyChart;
        }

        /** <see cref="AssemblyChart"/> */
        public AssemblyChart AssemblyChart
        {
            get { return assemblyChart; }
            set
            {
                // Rejects null on assignment only. A row from the parameterless constructor has no
                // chart until this is set.
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                assemblyChart = value;
            }
        }

        /** <see cref="storeSpecification"/> */
        public StoreSpecification StoreSpecification
        {
            get { return storeSpecification; }
            set { storeSpecification = value; }
        }

        /** <see cref="productSizeSpecification"/> */
        public ProductSize ProductSizeSpecification
        {
            get { return productSizeSpecification; }
            set { productSizeSpecification = value; }
        }

        /**
        * кол-во [кг - для массы и л. - для объема] [П1]
        */
        public decimal? AmountIn1
        {
            get { return amountIn1; }
            set { amountIn1 = value; }
        }

        /**
         * кол-во [шт.] [В1]
         */
        public decimal? AmountOut1
        {
            get { return amountOut1; }
            set { amountOut1 = value; }
        }

        /**
         *  вес 1 ед. [кг]
         */
        public decimal? AmountIn2
        {
            get { return amountIn2; }
            set { amountIn2 = value; }
        }

        /**
         * кол-во в упаковках [шт.] [В2])
         */
        public decimal? AmountOut2
        {
            get { return amountOut2; }
            set { amountOut2 = value; }
        }

        /**
         * длина 1 ед. [м]
         */
        public decimal? AmountIn3
        {
            get { return amountIn3; }
            set { amountIn3 = value; }
        }

        /**
         * кол-во в упаковках [шт.] [В3]
         */
        public decimal? AmountOut3
        {
            get { return amountOut3; }
            set { amountOut3 = value; }
        }

        /**
         * Кол-во в контейнерах [6]
         */
        public decimal? PackageCount
        {
            get { return packageCount; }
            set { packageCount = value; }
        }

        /// <summary>
        /// Declaring the setter before the getter has no effect on behaviour.
        /// </summary>
        public Guid? PackageTypeId
        {
            set { packageTypeId = value; }
            get { return packageTypeId; }
        }
    }
}
