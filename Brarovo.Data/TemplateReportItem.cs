/*
 * Root entity for a user-defined print form: a localizable name from its base class plus the
 * form's data string, a version number, the last editing user and the model types it serves. The
 * full constructor sets data and version; the rest are filled through setters.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Пользовательская печатная форма.
    /// </summary>
    [DataClass("TemplateReportItem"), RootEntity]
    public class TemplateReportItem : LocalizableNamePersistedEntity
    {
        private string data;
        private int version;
        /// <summary>
        /// Stays null until it is assigned by the setter.
        /// </summary>
        private User userModify;
        /// <summary>
        /// Null until assigned; no constructor creates the collection, so a reader must allow for
        /// null.
        /// </summary>
        private ICollection<TemplateReportModelType> modelTypes;

        protected TemplateReportItem()
        {
        }

        public TemplateReportItem(Guid id, LocalizableValue name, string data, int version) : base(id, name)
        {
            this.data = data;
            this.version = version;
        }

        /// <summary>
        /// Leaves Data null and Version at 0 until they are set.
        /// </summary>
        public TemplateReportItem(Guid id, LocalizableValue name) : base(id, name)
        {
        }

        /// <summary>
        /// Данные формы.
        /// </summary>
        public string Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Версия формы.
        /// </summary>
        public int Version 
        {
            get { return version; }
            set { version = value; }
        }
        
        /// <summary>
        /// Пользователь, отредактировавший форму последним
        /// </summary>
        public User UserModify
        {
            get { return userModify; }
            set { userModify = value; }
        }

        /// <summary>
        /// Типы моделей этой формы.
        /// </summary>
        public ICollection<TemplateReportModelType> ModelTypes
        {
            get { return modelTypes; }
            set { modelTypes = value; }
        }
    }
}
