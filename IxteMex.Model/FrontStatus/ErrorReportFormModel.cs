/*
 * Holds the data of an error report form: the exception text, the preceding steps, an HResult code
 * and an exit flag as plain properties, plus user comments kept in a dependency property.
 */
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.FrontStatus;

namespace IxteMex.Model.FrontStatus {
	/// <summary>
	/// Модель формы Ошибки и комментариев
	/// </summary>
	internal sealed class ErrorReportFormModel : DisposableModelBase<ErrorReportFormModel>, IErrorReportFormModel {
		public string UnhandledException { get; set; }
		public string PreviousSteps { get; set; }
		public int HResult { get; set; }
		public bool CanExit { get; set; }

		#region Dependency Propertys

		#region Comments
		public string Comments {
			get { return (string)GetValue(CommentsProperty); }
			set { SetValue(CommentsProperty, value); }
		}

		/// <summary>
		/// Unlike the plain auto-properties above, Comments is stored in the dependency property
		/// system through the base class's Register helper.
		/// </summary>
		public static readonly DependencyProperty CommentsProperty = Register<string>(o => o.Comments);
		#endregion

		#endregion
	}
}
