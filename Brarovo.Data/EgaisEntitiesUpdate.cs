/*
 * Carries one batch of entity changes between two revision numbers. The batch holds organizations,
 * products and reply forms, plus two maps that link product Guids and alc code strings in both
 * directions. The constructor fixes only the revision bounds and the date, and every collection
 * and map stays null until assigned. Nothing here requires RevisionFrom to be below RevisionTo,
 * and nothing keeps the two maps consistent with each other.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EgaisEntitiesUpdate")]
    public class EgaisEntitiesUpdate
    {
        #region EGAIS_ENTITIES_UPDATE.REVISION_FROM
        /// <summary>
        /// RevisionFrom and RevisionTo are stored independently, with no ordering enforced between
        /// them.
        /// </summary>
        private int revisionFrom;

        public int RevisionFrom
        {
            get { return revisionFrom; }
            set { revisionFrom = value; }
        }
        #endregion
        #region EGAIS_ENTITIES_UPDATE.REVISION_TO
        private int revisionTo;

        public int RevisionTo
        {
            get { return revisionTo; }
            set { revisionTo = value; }
        }
        #endregion
        #region EGAIS_ENTITIES_UPDATE.DATE_TO
        /// <summary>
        /// Still assigned by the constructor even though the field and property both carry the
        /// Obsolete mark.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private DateTime? dateTo;

        [Obsolete("Deprecated in Java code")]
        public DateTime? DateTo
        {
            get { return dateTo; }
            set { dateTo = value; }
        }
        #endregion
        #region EGAIS_ENTITIES_UPDATE.EGAIS_ORGANIZATION_ENTITY
        /// <summary>
        /// The three entity collections are typed as ICollection, so any collection implementation
        /// may be assigned. All three are null until set.
        /// </summary>
        private ICollection<EgaisOrganizationEntity> organizations;

        public ICollection<EgaisOrganizationEntity> Organizations
        {
            get { return organizations; }
            set { organizations = value; }
        }
        #endregion
        #region EGAIS_ENTITIES_UPDATE.EGAIS_PRODUCT_ENTITY
        private ICollection<EgaisProductEntity> products;

        public ICollection<EgaisProductEntity> Products
        {
            get { return products; }
            set { products = value; }
        }
        #endregion
        #region EGAIS_ENTITIES_UPDATE.EGAIS_REPLY_FORM_A
        private ICollection<EgaisReplyFormA> replyFormAs;

        public ICollection<EgaisReplyFormA> ReplyFormAs
        {
            get { return replyFormAs; }
            set { replyFormAs = value; }
        }
        #endregion
        #region EGAIS_ENTITIES_UPDATE.ALC_CODE_BY_PRODUCT
        /// <summary>
        /// One product Guid maps to a set of alc codes, so a product can have several codes.
        /// Because the set is a HashSet, adding the same code twice keeps one copy.
        /// </summary>
        private Dictionary<Guid, HashSet<string>> alcCodeByProduct;

        public Dictionary<Guid, HashSet<string>> AlcCodeByProduct
        {
            get { return alcCodeByProduct; }
            set { alcCodeByProduct = value; }
        }
        #endregion
        #region EGAIS_ENTITIES_UPDATE.PRODUCT_BY_ALC_CODE
        /// <summary>
        /// The reverse lookup, from each alc code to a single product Guid. Dictionary keys are
        /// unique, so one code cannot map to two products here, and keeping it in line with
        /// AlcCodeByProduct is left to whoever fills both.
        /// </summary>
        private Dictionary<string, Guid> productByAlcCode;

        public Dictionary<string, Guid> ProductByAlcCode
        {
            get { return productByAlcCode; }
            set { productByAlcCode = value; }
        }
        #endregion

        protected EgaisEntitiesUpdate() {
        }

        /// <summary>
        /// Sets the revision range and date only; organizations, products, reply forms and both
        /// maps remain null.
        /// </summary>
        public EgaisEntitiesUpdate(int revisionFrom, int revisionTo, DateTime? dateTo)
        {
            this.revisionFrom = revisionFrom;
            this.revisionTo = revisionTo;
            this.dateTo = dateTo;
        }
    }
}
