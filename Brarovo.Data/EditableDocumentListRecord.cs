/*
 * Extends the accounting list record with three editing flags: whether the document can be edited,
 * whether it is automatic, and whether the user is barred from saving. The public constructor
 * passes the eighteen shared document values to the base constructor unchanged and then stores
 * only the automatic and no-save flags. isEditable is not a constructor parameter, so it keeps its
 * initial true until it is set through its property.
 */
using System;
using Brarovo;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Базовый класс для записи о документе, который может быть отредактирован
    /// </summary>
    [DataClass("EditableDocumentListRecord")]
    public class EditableDocumentListRecord: AccountingDocumentListRecord
    {
        /// <summary>
        /// Starts as true, unlike the other two flags, which start as false.
        /// </summary>
        [HasDefaultValue]
        private bool isEditable = true;
        /// <summary>
        /// Редактируемый или нет
        /// </summary>
        public bool IsEditable { get { return isEditable; } set { isEditable = value; } }

        private bool isAutomatic;
        /// <summary>
        /// Документ автоматический
        /// </summary>
        public bool IsAutomatic { get { return isAutomatic; } set { isAutomatic = value; } }


        private bool disableUserSaving;
        /// <summary>
        /// Запретить пользователю сохранение
        /// </summary>
        public bool DisableUserSaving { get { return disableUserSaving; } set { disableUserSaving = value; } }

        /// <summary>
        /// Because this constructor is parameterless and protected, only derived classes can create
        /// a record without arguments; all three flags then keep their initial values.
        /// </summary>
        protected EditableDocumentListRecord() {}

        public EditableDocumentListRecord(
            Guid? documentID,
            DateTime? date,
            string number,
            DocumentType type,
            bool processed,
            bool deleted,
            DateTime? dateCreated,
            DateTime? dateModified,
            User userCreated,
            User userModified,
            string comment,
            string documentSummary,
            User counteragent,
            Store storeFrom,
            Store storeTo,
            decimal? amount,
            decimal? sumWithoutNds,
            decimal? sum,
            bool isAutomatic,
            bool disableUserSaving)
            : base(documentID, date, number, type, processed, deleted, 
            dateCreated, dateModified, userCreated, userModified, comment, documentSummary, counteragent, 
            storeFrom, storeTo, amount, sumWithoutNds, sum)
        {
            // These are set after the base constructor has run, because C# always runs the base
            // call first.
            this.isAutomatic = isAutomatic;
            this.disableUserSaving = disableUserSaving;
        }
    }
}
