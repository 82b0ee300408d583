/*
 * Holds one dictionary that maps a product Guid to a set of allergen group Guids; it stays null
 * until assigned.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AllergenGroupsFrontDto")]
    public class AllergenGroupsFrontDto
    {
        /// <summary> ID позиции меню -> IDs групп аллергенов </summary>
        private Dictionary<Guid, HashSet<Guid>> productIdToAllergenGroupIds;

        /// <summary>
        /// The getter returns the stored instance itself, so edits made by callers show up here.
        /// </summary>
        public Dictionary<Guid, HashSet<Guid>> ProductIdToAllergenGroupIds
        {
            get { return productIdToAllergenGroupIds; }
            set { productIdToAllergenGroupIds = value; }
        }
    }
}
