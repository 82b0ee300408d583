/*
 * Message box model whose result pairs a barcode variant with a device string; all its behaviour
 * comes from the generic base class.
 */
using JetBrains.Annotations;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
	/// <summary>
	/// Модель диалога пробития/сканирования ШК.
	/// </summary>
	internal sealed class BarcodeMessageBoxModel :
		MessageBoxModel<(BarcodeMessageBoxVariants variant, string device)>,
		IBarcodeMessageBoxModel
	{
		public BarcodeMessageBoxModel()
		{
		}
	}
}
