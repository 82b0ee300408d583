/*
 * Replaces the street editor's city with the result of a city search when the select-city event
 * fires.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
    internal sealed class StreetEditController : Controller
    {
        readonly IStreetModel model;

        public StreetEditController(IStreetModel model)
        {
            this.model = model;
            Events.SelectStreetCity += Events_SelectStreetCity;
        }

        private void Events_SelectStreetCity(object sender, RoutedEventArgs e)
        {
            //пробуем получить город выбранной улици
            var city = Controllers.GetCityOperation().SearchCity(model.City);
            // A search with no result leaves the model's current city unchanged.
            if (city == null)
                return;
            model.City = city;
        }
    }
}
