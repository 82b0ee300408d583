using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Категория подразделения.
    /// </summary>
    [DataClass("DepartmentCategory")]
    [RootEntity]
    public class DepartmentCategory : LocalizableNamePersistedEntity
    {
        private int number;

        public int Number {get { return number; } set { number = value;  }}

        /// <summary>
        /// Left for the data framework; code must use a constructor that sets id and name.
        /// </summary>
        protected DepartmentCategory()
        { }

        /// <summary>
        /// Создание категории подразделения с указанным ID и номером.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <param name="name">Название.</param>
        /// <param name="number">Номер.</param>
        public DepartmentCategory(Guid id, LocalizableValue name, int number)
            :base (id, name)
        {
            this.number = number;
        }

        /// <summary>
        /// Number keeps its default of 0 with this overload.
        /// </summary>
        public DepartmentCategory(Guid id, LocalizableValue name)
            : base(id, name)
        {            
        }
    }
}
