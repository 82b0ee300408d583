using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Шаблон отчета.
    /// </summary>
    [ServerRootEntity]
    public sealed class StiReportTemplate : ServerEntity, IRmsAssignable<Brarovo.Data.StiReportTemplate>, IStiReportTemplate
    {
        private StiReportType reportType;
        private string template;

        /// <summary>
        /// Тип отчета.
        /// </summary>
        public StiReportType ReportType
        {
            get { return reportType; }
        }

        /// <summary>
        /// Шаблон отчета.
        /// </summary>
        public string Template
        {
            get { return template; }
        }

        /// <summary>
        /// Инициализирует объект из RMS-объекта указанным кэшем.
        /// </summary>
        /// <param name="source">RMS-объект</param>
        /// <param name="cache">Кэш для извлечения связанных сущностей.</param>
        public void ConvertFrom(Brarovo.Data.StiReportTemplate source, IDeserializationContext cache)
        {
            // Common persisted fields are read first so the entity keeps its identity before the
            // type-specific fields are filled in.
            ReadPersistedEntityFields(source);
            reportType = source.Type;
            // The template text is stored as received; no parsing or validation happens here.
            template = source.Template;
        }
    }
}
