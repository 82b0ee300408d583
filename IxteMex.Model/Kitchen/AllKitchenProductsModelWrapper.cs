/*
 * Reference-counts a single AllKitchenProductsModel shared by at most two holders: GetModel
 * creates it when the count is zero and otherwise returns the existing instance, and ReleaseModel
 * disposes and clears it once the count drops back to zero, so each GetModel needs one matching
 * ReleaseModel.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
    sealed class AllKitchenProductsModelWrapper : IAllKitchenProductsModelWrapper
    {
        private IAllKitchenProductsModel _model;

        // Счетчик количества открытых окон модели Все блюда (их не может быть больше двух - по одному на экран)
        private int _counter;

        public IAllKitchenProductsModel GetModel()
        {
            // A third request while two are already held throws.
            if (_counter == 2)
                throw new InvalidOperationException();

            if (_counter == 0)
                _model = new AllKitchenProductsModel();

            _counter++;

            return _model;
        }

        public void ReleaseModel()
        {
            if (_counter == 0)
                throw new InvalidOperationException();

            _counter--;

            if (_counter == 0)
            {
                _model.Dispose();
                _model = null;
            }
        }
    }
}
