/*
 * Base for XSLT cheque models: it requires non-null cheque settings at construction and exposes
 * them unchanged through Settings for templates and derived cheques.
 */
namespace IxteMex.Views.Cheques.Xslt {
    internal abstract class XsltChequeBase : ChequeBase {
        private readonly IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IChequeSettings settings;

        protected XsltChequeBase(IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IChequeSettings settings) {
            if (settings == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("settings");
                throw exc;
            }
            this.settings = settings;
        }

        public IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IChequeSettings Settings {
            get { return this.settings; }
        }
    }
}
