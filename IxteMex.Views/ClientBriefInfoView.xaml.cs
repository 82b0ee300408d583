using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class ClientBriefInfoView : View
	{
		public ClientBriefInfoView()
		{
			InitializeComponent();
		}
			
		/// <summary>
		/// Данные о клиенте доступны для редактирования
		/// </summary>
		public bool IsEditable
		{
			get { return (bool)GetValue(IsEditableProperty); }
			set { SetValue(IsEditableProperty, value); }
		}

		/// <summary>
		/// Доступна для редактирования
		/// </summary>
		public static readonly DependencyProperty IsEditableProperty =
			DependencyProperty.Register("IsEditable", typeof(bool), typeof(ClientBriefInfoView), new PropertyMetadata(true));

		/// <summary>
		/// Кнопка открытия экранной клавиатуры для редактирования данных о клиенте
		/// </summary>
		public ToggleButton KeyboardToggle
		{
			get { return (ToggleButton)GetValue(KeyboardToggleProperty); }
			set { SetValue(KeyboardToggleProperty, value); }
		}

		/// <summary>
		/// Кнопка открытия экранной клавиатуры для редактирования данных о клиенте
		/// </summary>
		public static readonly DependencyProperty KeyboardToggleProperty =
			DependencyProperty.Register("KeyboardToggle", typeof(ToggleButton), typeof(ClientBriefInfoView));
	}
}
