/*
 * Assembly chart for a product, built on AbstractProductChart, which takes the product and an
 * optional date range. It stores the quantity the calculation is made for, the write-off and
 * product-size strategies, and a store specification for direct write-off. It also holds a version
 * compatibility mode, the list of component items, several descriptive texts, a picture and
 * franchise ids. The item list is created once and is only changed in place. Each item holds its
 * own AssemblyChart reference, and adding an item to Items does not set that reference, so callers
 * keep both sides in step.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /**
     * Сборочная карта
     */
    [DataClass( "AssemblyChart" )]
    [PublicAPI]
    public class AssemblyChart : AbstractProductChart
    {
        /**
         * Кол-во, на которое составлена калькуляция
         */
        [HasDefaultValue]
        decimal assembledAmount = 1;

        /**
         * Способ списания продукта
         */
        private ProductWriteoffStrategy writeoffStrategy;

        /**
         * Спецификация склада
         */
        private StoreSpecification directWriteoffStoreSpecification;

        /**
         * Стратегия сборки по объёму
         */
        private ProductSizeAssemblyStrategy productSizeAssemblyStrategy;

        /**
         * Режим обратной совместимости готовой продукции
         */
        private AssemblyChartVersionCompatibility versionCompatibility;

        /**
         * Состав
         */
        [NotNullField]
        [HasDefaultValue]
        readonly List<AssemblyChartItem> items = new List<AssemblyChartItem>();

        /**
         * Технология приготовления
         */
        [HasDefaultValue]
        string technologyDescription = "";

        /**
         * Описание
         */
        [HasDefaultValue]
        string description = "";

        /**
         * Внешний вид
         */
        [HasDefaultValue]
        string appearance = "";

        /**
         * Структура консистенции
         */
        [HasDefaultValue]
        string organoleptic = "";

        /**
         * Комментарий к выходу блюда
         */
        [HasDefaultValue]
        string outputComment = "";

        /**
         * Фотография
         */
        private SavedImageInfo picture;

        /// <see cref="FranchiseUniqueId"/>
        private Guid? franchiseUniqueId;

        /// <see cref="FranchiseOriginalId"/>
        [Obsolete( "Deprecated in Java code" )]
        private Guid? franchiseOriginalId;

        /// <see cref="FranchiseMasterId"/>
        private Guid? franchiseMasterId;

        /// <summary>
        /// Public only for remote calls. The strategies, compatibility mode and picture stay null,
        /// assembledAmount stays 1 and the texts stay empty.
        /// </summary>
        [Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
        public AssemblyChart()
        {
        }

        /// <summary>
        /// Full form: dates and product go to AbstractProductChart.
        /// directWriteoffStoreSpecification is not among the parameters and stays null.
        /// </summary>
        public AssemblyChart( Guid id, DateTime? dateFrom, DateTime? dateTo, Product product,
                              ProductWriteoffStrategy writeoffStrategy,
                              ProductSizeAssemblyStrategy productSizeAssemblyStrategy,
                              AssemblyChartVersionCompatibility versionCompatibility,
                              SavedImageInfo picture )
			:base( id, dateFrom, dateTo, product )
        {
            // Assigned here; the strategies are not checked for null.
            this.writeoffStrategy = writeoffStrategy;
            this.productSizeAssemblyStrategy = productSizeAssemblyStrategy;
            this.versionCompatibility = versionCompatibility;
            this.picture = picture;
        }

        /// <summary>
        /// Short form without dates, write-off strategy or picture, all of which stay null.
        /// </summary>
        public AssemblyChart( Guid id, Product product, ProductSizeAssemblyStrategy productSizeAssemblyStrategy, AssemblyChartVersionCompatibility versionCompatibility )
            : base( id, product )
        {
            this.productSizeAssemblyStrategy = productSizeAssemblyStrategy;
            this.versionCompatibility = versionCompatibility;
        }

        /// <see cref="assembledAmount"/>
        public decimal AssembledAmount
        {
            // Defaults to 1 and accepts any decimal, including 0 or negative values.
            get { return assembledAmount; }
            set { assembledAmount = value; }
        }

        /** <see cref="writeoffStrategy"/> */
        public ProductWriteoffStrategy WriteoffStrategy
        {
            get { return writeoffStrategy; }
            set { writeoffStrategy = value; }
        }

        /** <see cref="directWriteoffStoreSpecification"/> */
        public StoreSpecification DirectWriteoffStoreSpecification
        {
            // No constructor takes this value, so it is null unless set here.
            get { return directWriteoffStoreSpecification; }
            set { directWriteoffStoreSpecification = value; }
        }

        /** <see cref="productSizeAssemblyStrategy"/> */
        public ProductSizeAssemblyStrategy ProductSizeAssemblyStrategy
        {
            get { return productSizeAssemblyStrategy; }
            set { productSizeAssemblyStrategy = value; }
        }

        /** <see cref="versionCompatibility"/> */
        public AssemblyChartVersionCompatibility VersionCompatibility
        {
            get { return versionCompatibility; }
            set { versionCompatibility = value; }
        }

        /** <see cref="items"/> */
        public List<AssemblyChartItem> Items
        {
            // Returns the single list instance. Callers add and remove items on it, and the list
            // itself cannot be replaced.
            get { return items; }
        }

        /// <see cref="technologyDescription"/>
        public string TechnologyDescription
        {
            // The text fields start as empty strings, but their setters accept null, so readers
            // should not assume a non-null value.
            get { return technologyDescription; }
            set { technologyDescription = value; }
        }

        /// <see cref="description"/>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <see cref="appearance"/>
        public string Appearance
        {
            get { return appearance; }
            set { appearance = value; }
        }

        /// <see cref="organoleptic"/>
        public string Organoleptic
        {
            get { return organoleptic; }
            set { organoleptic = value; }
        }

        /// <see cref="outputComment"/>
        public string OutputComment
        {
            get { return outputComment; }
            set { outputComment = value; }
        }

        /// <see cref="picture"/>
        public SavedImageInfo Picture
        {
            // Null when no picture has been assigned.
            get { return picture; }
            set { picture = value; }
        }

        /**
         * UUID в фрачайзников
         */
        public Guid? FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        /**
         * Везде в Java коде ID в фрачайзников
         */
        [Obsolete( "Deprecated in Java code" )]
        public Guid? FranchiseOriginalId
        {
            // Obsolete, and stored separately from the other two franchise ids.
            get { return franchiseOriginalId; }
            set { franchiseOriginalId = value; }
        }

        /**
         * В фрачах - UUID мастерфилиала
         */
        public Guid? FranchiseMasterId
        {
            get { return franchiseMasterId; }
            set { franchiseMasterId = value; }
        }
    }
}
