/*
 * Wraps a number input model set up for whole order numbers from 1 to 99999999 when searching past
 * orders, and disposes that model when it is itself disposed.
 */
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model
{
    internal sealed class PastOrdersSearchModel : IPastOrdersSearchModel
    {
        private const int MinSearchNumber = 1;
        private const int MaxSearchNumber = 99999999;

        private readonly INumberValueInputModel numberInputModel;

        internal PastOrdersSearchModel()
        {
            // Count mode with the upper bound passed in. The minimum and zero precision are then
            // set on the same instance, so only whole numbers are entered.
            this.numberInputModel = ModelFactoryBase.Instance.GetNumberValueInput(NumberValueInputModelMode.Count, MaxSearchNumber);
            this.numberInputModel.MinValue = MinSearchNumber;
            this.numberInputModel.Precision = 0;
        }

        public void Dispose() => this.numberInputModel.Dispose();

        public INumberValueInputModel InputModel => this.numberInputModel;
    }
}
