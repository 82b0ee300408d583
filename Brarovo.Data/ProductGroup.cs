using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{
	/// <summary>
	/// Группа товаров - подразделение в меню ресторана, куда входят товары и группы товаров.
	/// </summary>
	/// <seealso cref="Product"/>
	[RootEntity]
	[DataClass("ProductGroup")]
	public class ProductGroup : ProductTreeEntity
	{
		/// <summary>
		/// Тип группы товаров - 
		/// <see cref="ProductGroupType.GENERIC"/>, 
		/// <see cref="ProductGroupType.MODIFIER"/>, 
		/// <see cref="ProductGroupType.INTERFACE_GROUP"/>
		/// </summary>
		private ProductGroupType type;

		/// <summary>
		/// Корневая группа для промежуточной сети точек
		/// </summary>
		[HasDefaultValue]
		private bool isChainRoot;

		/// <summary>
		/// Фильтр по отделениям
		/// </summary>
		private DepartmentFilter visibilityFilter;

		/// <summary>
		/// Учитывать при обработке в отчетах и в различных расчетах - делать или нет
		/// </summary>
		[HasDefaultValue]
		private bool includeInReport = true;


		/// <summary>
		/// Internal constructor, for serializer purpose only
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		// ReSharper disable once NotNullMemberIsNotInitialized
		public ProductGroup() : base() { }

		/// <summary>
		/// Создает новую группу товаров
		/// </summary>
		/// <param name="id"> Идентификатор новой группы товаров</param>
		/// <param name="name">Наименование новой группы товаров</param>
		/// <param name="description">Описание</param>
		/// <param name="num">Номер</param>
		/// <param name="parent">Родительская группа товаров</param>
		/// <param name="code">Код товара</param>
		/// <param name="type">Тип</param>
		/// <seealso cref="ProductGroup"/>
		/// <exception cref="ArgumentNullException">Передан null, или name.Value</exception>
		/// <exception cref="ArgumentException">Передана пустая строка</exception>
		public ProductGroup(Guid id, LocalizableValue name, string description, string num, ProductGroup parent, string code, ProductGroupType type)
			: base(id, name, description, num, parent, code)
		{
			// Only the type is set here. includeInReport is already true through its field
			// initializer, and isChainRoot stays false.
			this.type = type;
		}

		/// <summary>
		///  Создает новую группу товаров
		/// </summary>
		/// <param name="id">Идентификатор новой группы товаров</param>
		/// <param name="name">Наименование новой группы товаров</param>
		/// <param name="code">Код товара</param>
		/// <param name="type">Тип</param>
		/// <seealso cref="ProductGroup"/>
		/// <exception cref="ArgumentNullException">Передан null, или name.Value</exception>
		/// <exception cref="ArgumentException">Передана пустая строка</exception>
		public ProductGroup(Guid id, LocalizableValue name, string code, ProductGroupType type)
			: base(id, name, code)
		{
			// This matches the other constructor: only the type is set, and the field defaults
			// apply.
			this.type = type;
		}

		public ProductGroupType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		/// <summary>
		/// This is true by default through the field initializer, which also runs for the
		/// parameterless serializer constructor.
		/// </summary>
		public bool IncludeInReport
		{
			get
			{
				return this.includeInReport;
			}
			set
			{
				this.includeInReport = value;
			}
		}
		public bool IsChainRoot
		{
			get
			{
				return this.isChainRoot;
			}
			set
			{
				this.isChainRoot = value;
			}
		}

		/// <summary>
		/// Возвращает настройку фильтрации для секций
		/// </summary>
		public DepartmentFilter VisibilityFilter
		{
			// This can be null, because no constructor creates a filter.
			get
			{
				return this.visibilityFilter;
			}
			set
			{
				this.visibilityFilter = value;
			}
		}
	}

    /// <summary>
	/// Интерфейс, используемый при работе методов заполнения
    /// групп товаров, блюд и пр.
    /// Является результатом работы GENERATE_PRODUCT_GROUP_GETTER_AND_SETTER.
    /// </summary>
    [DataClass("ProductGroupChildrenFillInfo")]
    public class ProductGroupChildrenFillInfo
    {
        /// <summary>
        /// Поле к которому относится коллекция
        /// </summary>
		private string fieldName;

        /// <summary>
        /// Геттер к коллекции
        /// </summary>
		private string getterName;

        /// <summary>
        /// Сеттер к коллекции
        /// </summary>
		private string setterName;

	    /// <summary>
	    /// This constructor is protected so that only serialization or subclasses can build an
	    /// empty instance with null names.
	    /// </summary>
	    protected ProductGroupChildrenFillInfo()
	    {
	    }

        /// <summary>
        /// The three names are fixed at construction. The properties have no setters.
        /// </summary>
        public ProductGroupChildrenFillInfo(
            string fieldName,
            string getterName,
            string setterName)
        {
            this.fieldName = fieldName;
            this.getterName = getterName;
            this.setterName = setterName;
        }

        public string FieldName
        {
            get
            {
                return this.fieldName;
            }
        }

        public string GetterName
        {
            get
            {
                return this.getterName;
            }
        }

        public string SetterName
        {
            get
            {
                return this.setterName;
            }
        }
    }
}
