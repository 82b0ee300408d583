/*
 * Answers the custom button of an address string search, either with one shared address created
 * once from the model factory or with a new address built from a street lookup on the typed search
 * text, depending on the current delivery restrictions.
 */
namespace IxteMex.Controllers
{
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
    using IxteMex.Controllers.Core;
    using IxteMex.Controllers.Core.Interfaces;

    internal sealed class AddressSearchCustomButtonController : StringSearchCustomButtonControllerBase<IAddressModel, StringSearchModel<IAddressModel>>
    {
        public static readonly IAddressModel MokeAddress = Controller.ModelFactory.GetAddress();

        public AddressSearchCustomButtonController(IPopup popup, IStringSearchModel<IAddressModel, StringSearchModel<IAddressModel>> model) : base(popup, model)
        {
        }

        protected override void OnStringSearchCustomButtonClick()
        {
            var restrictions = Controller.Services.DeliveryRestrictions.TryGetDeliveryRestrictions();

            // Without delivery restrictions the click ends and no answer is given.
            if (restrictions is null) return;

            if (restrictions.ZonesMode == Brarovo.Data.DeliveryRestrictionsMode.MANUALLY_DEFINED)
            {
                // Manually defined zones skip the street search, and every such click answers with
                // the same static address instance.
                ExitWithManualSelectedAnswer(MokeAddress);
                return;
            }

            var newAddress = Controller.Controllers.GetAddressesAndStreetsOperations().SearchStreetAndCreateNewAddressWithIt(Model.SearchString);

            // A failed street lookup also ends the click without an answer.
            if (newAddress is null) return;

            ExitWithManualSelectedAnswer(newAddress);
        }
    }
}
