/*
 * Describes which menu items a search covers: a search type plus the set of elements it matches.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Информация для поиска меню
    /// </summary>
    [DataClass("SearchInfo")]
    public class SearchInfo
    {
        private SearchType searchType;
        /// <summary>
        /// The set is created with the object, is readonly and has no setter, so callers fill it
        /// through Elements. As a HashSet&lt;object&gt;, it drops duplicates by the elements' own
        /// equality.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly HashSet<object> elements = new HashSet<object>();

        public SearchInfo()
        {
        }

        public SearchInfo(SearchType searchType)
        {
            this.searchType = searchType;
        }

        /// <summary>
        ///     Тип поиска
        /// </summary>
        public SearchType SearchType
        {
            get { return searchType; }
            set { searchType = value; }
        }

        /// <summary>
        ///     Элементы для поиска
        /// </summary>
        public HashSet<object> Elements
        {
            get { return elements; }
        }
    }
}
