using System.Collections.Generic;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// Immutable data of the dialog box that shows a titled list with an explanation.
    /// </summary>
    sealed class ListInfoModel : DisposableModelBase<ListInfoModel>, IListInfoModel
    {
        public ListInfoModel(string title, string info, IList<string> items)
        {
            Title = title;
            InfoText = info;
            Items = items;
        }

        public string Title { get; }
        public string InfoText { get; }
        public IList<string> Items { get; }
    }
}
