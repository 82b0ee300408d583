namespace IxteMex.Common.Ui.MvcFramework
{
	/// <summary>
	/// Creates views for a data context; ResetCache drops views cached so far.
	/// </summary>
	public interface IViewFactory
	{
		/// <summary>
		///  Использовать методы расширения для получения ViewModelView, см. ViewFactoryExtensions.GetViewModelView
		/// </summary>
		T GetView<T>(object dataContext) where T : View, new();

		void ResetCache();
	}
}
