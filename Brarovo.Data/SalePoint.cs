/*
 * Extends CorporatedEntity with a sale point id string, which is separate from the Guid id given
 * to the base, and a list of cooking place types.
 */
using Brarovo.Framework.Data;

using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass("SalePoint")]
    public class SalePoint : CorporatedEntity
    {
        protected SalePoint() { }

        public SalePoint(Guid id, string description, string name, CorporatedEntity parent, string salePointId)
            : base(id, description, name, parent)
        {
            this.salePointId = salePointId;
        }

        public SalePoint(Guid id)
            : base(id) { }


        private string salePointId;
        public string SalePointId
        {
            get { return this.salePointId; }
            set { this.salePointId = value; }
        }

        /// <summary>
        /// Created empty with the object and exposed without a setter, so callers edit the list in
        /// place; being a List, it allows the same CookingPlaceType more than once.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<CookingPlaceType> cookingPlaceTypes = new List<CookingPlaceType>();
        public List<CookingPlaceType> CookingPlaceTypes
        {
            get { return this.cookingPlaceTypes; }
        }

    }
}
