/*
 * Base for reports rendered from a Razor template. Calculate runs the template and keeps the root
 * element, which GetMarkup returns whole and GetBodyMarkup returns as its child elements. Both
 * throw until a Calculate overload has run.
 */
using System;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates;
using IxteMex.PrintTemplates.Reports;
using IxteMex.PrintTemplates.Reports.TemplateModels;

namespace Brarovo.CashServer.Reports
{
	public abstract class ReportWithTemplate : RegularReport, IReportWithTemplate
	{
		/// <summary>
		/// Markup, сгенерированный из шаблона.
		/// </summary>
		private XElement markup;

		protected abstract string Template { get; }		

		public virtual string ChapterName => throw new NotSupportedException();

		public sealed override void Calculate()
		{
			// Builds a fresh model from this report, with full markup rather than body only.
			var document = RazorRunner.GetDocument(new RazorReportTemplateModel(this, false), Template, 1);
			markup = document.Root;
		}

		/// <summary>
		/// Renders with a model supplied by the caller, such as one made by WithSettingsOf.
		/// </summary>
		public void Calculate(ITemplateModel razorReportTemplateModel)
		{
			if (razorReportTemplateModel == null)
				throw new ArgumentNullException(nameof(razorReportTemplateModel));
			var document = RazorRunner.GetDocument(razorReportTemplateModel, Template, 1);
			markup = document.Root;
		}

		public sealed override XElement GetMarkup()
		{
			if (markup == null)
				throw new InvalidOperationException();
			return markup;
		}

		public override object GetBodyMarkup()
		{
			if (markup == null)
				throw new InvalidOperationException();
			return markup.Elements();
		}

		public override IReportWithTemplate AsIReportWithTemplate()
		{
			return this;
		}
	}
}
