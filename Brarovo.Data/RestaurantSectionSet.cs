using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Набор ресторанных секций
    /// </summary>
    [DataClass("RestaurantSectionSet")]
    public class RestaurantSectionSet
    {

        /// <summary>
        /// Group and Terminal are null after the parameterless constructor and can be replaced
        /// later through their setters.
        /// </summary>
        private Group group;

        private Terminal terminal;

        /// <summary>
        /// The set is readonly and never null. Duplicates are dropped according to
        /// RestaurantSection equality, and members are changed through the getter.
        /// </summary>
        [HasDefaultValue, NotNullField]
        private readonly HashSet<RestaurantSection> restaurantSections = new HashSet<RestaurantSection>();

        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected RestaurantSectionSet()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="group">Подразделение</param>
        /// <param name="terminal">Терминал</param>
        public RestaurantSectionSet(Group group, Terminal terminal)
        {
            this.group = group;
            this.terminal = terminal;
        }

        /// <summary>
        /// Ресторанные секции
        /// </summary>
        public HashSet<RestaurantSection> RestaurantSections
        {
            get { return restaurantSections; }
        }

        /// <summary>
        /// Подразделение
        /// </summary>
        public Group Group
        {
            get { return group; }
            set { group = value; }
        }

        /// <summary>
        /// Терминал
        /// </summary>
        public Terminal Terminal
        {
            get { return terminal; }
            set { terminal = value; }
        }
    }
}
