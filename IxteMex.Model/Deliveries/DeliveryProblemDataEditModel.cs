/*
 * Holds the editable problem data of a delivery, a flag and two comment texts, as read-write
 * dependency properties accessed through GetValue and SetValue.
 */
namespace IxteMex.Model.Deliveries
{
	using System.Windows;
	using IxteMex.Common.Ui.MvcFramework;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

	/// <summary>
	/// Модель для
	/// <see cref="IDeliveryProblemDataEditModel"/>
	/// </summary>
	internal class DeliveryProblemDataEditModel : DisposableModelBase<DeliveryProblemDataEditModel>, IDeliveryProblemDataEditModel
	{
		public bool HasProblem
        {
			get { return (bool)GetValue(HasProblemProperty); }
			set { base.SetValue(HasProblemProperty, value); }
        }

		public string ProblemComment
        {
			get { return (string)GetValue(ProblemCommentProperty); }
			set { SetValue(ProblemCommentProperty, value); }
        }

		public string RideStatusProblemComment
        {
			get { return (string)GetValue(RideStatusProblemCommentProperty); }
			set { SetValue(RideStatusProblemCommentProperty, value); }
        }

		/// <summary>
		/// Each registration passes only the property selector, so none of these three properties
		/// has a change callback. Changes to them run no code in this class, and readers see the
		/// stored values as they are.
		/// </summary>
		public static readonly DependencyProperty HasProblemProperty = 
			Register(o => o.HasProblem);
		
		public static readonly DependencyProperty ProblemCommentProperty = 
			Register(o => o.ProblemComment);

		public static readonly DependencyProperty RideStatusProblemCommentProperty = 
			Register(o => o.RideStatusProblemComment);
	}
}
