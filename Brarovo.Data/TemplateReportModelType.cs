/*
 * Plain value holder tying a print form to one model type by nullable id, name and version, set
 * together by the public constructor or one by one through setters.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Связь печатной формы с типом модели печати.
    /// </summary>
    [DataClass("TemplateReportModelType")]
    public class TemplateReportModelType
    {
        private Guid? id;
        private string name;
        private int version;

        protected TemplateReportModelType()
        {
        }

        /// <summary>
        /// Values are stored as given; a null id stays null and no check ties name and id together.
        /// </summary>
        public TemplateReportModelType(Guid? id, string name, int version)
        {
            this.id = id;
            this.name = name;
            this.version = version;
        }

        public Guid? Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Version
        {
            get { return version; }
            set { version = value; }
        }
    }
}
