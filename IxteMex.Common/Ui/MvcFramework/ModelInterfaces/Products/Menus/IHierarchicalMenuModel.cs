using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
	/// <summary>
	/// Модель иерархического меню
	/// </summary>
	public interface IHierarchicalMenuModel : IBaseSubMenuModel, IBaseDynamicRegionMenuModel
    {
		/// <summary>
		/// Адаптер прокрутки попапа для подгрупп
		/// </summary>
		IScrollProxyList ScrollProxyListForChildren { get; }

		/// <summary>
		/// Смены текущего набора на родительский
		/// </summary>
		void DrillUp();

		/// <summary>
		/// Смены текущего набора на дочерний
		/// </summary>
		/// <param name="group">Группа представляющая дочерний набор. Её идентификатор станет текущей группой</param>
		void DrillDown(IProductGroupModel group);

		/// <summary>
		/// Смена текущего набора в главный
		/// </summary>
		void Home();

		/// <summary>
		/// Признак, что в текущей группе нет ни групп, ни товаров. Для показа имени группы, если это так
		/// </summary>
		bool IsCurrentLevelEmpty { get; }
	}
}
