/*
 * Concrete buttons collection that starts with no items and is closed by a localized Close button
 * that yields DialogResult.Cancel. AddToggleItem appends items and returns Self, so calls can be
 * chained.
 */
using System.Linq;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MVCFramework.ModelInterfaces.Buttons;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Buttons
{
    internal sealed class ButtonsModel<TObj> : BaseButtonsModel<TObj, IButtonsModel<TObj>>, IButtonsModel<TObj>
    {
        public ButtonsModel() : base(Enumerable.Empty<IButtonItemBaseModel<TObj>>())
        {
        }

        /// <summary>
        /// Returning this lets the fluent methods of the base class hand back this model typed as
        /// IButtonsModel.
        /// </summary>
        protected override IButtonsModel<TObj> Self
        {
            get {return this;}
        }

        public override string CloseButtonText
        {
            get {return CommonUILocalResources.Close;}
        }

        public override DialogResult CloseButtonResult
        {
            get {return DialogResult.Cancel;}
        }

        /// <summary>
        /// With no name, the caption falls back to obj.ToString(), so a null obj passed without a
        /// name throws. initialState becomes the item's IsChecked value, and enabled is stored as
        /// the item's Enabled flag.
        /// </summary>
        public IButtonsModel<TObj> AddToggleItem(TObj obj, bool enabled = true, string name = null, bool initialState = false)
        {
            Items.Add(new ToggleButtonItemModel<TObj>
                      {
                          Object = obj,
                          Name = name ?? obj.ToString(),
                          Enabled = enabled,
                          IsChecked = initialState,
                      });
            return Self;
        }
    }
}
