/*
 * Turns the two split-product events into one flag on the model carried in each event: the
 * unequal-parts event sets SplitUpIntoTwoUnequalParts to true and the equal-parts event sets it to
 * false.
 */
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
    internal sealed class SplitProductController : Controller
    {
        public SplitProductController()
        {
            // The handlers are attached in the constructor, so only events raised after this
            // controller exists change the flag.
            Events.SplitProductEqualParts += Events_SplitProductEqualParts;
            Events.SplitProductUnequalParts += Events_SplitProductUnqualParts;
        }

        private void Events_SplitProductUnqualParts(object sender, ModelEventArgs<Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel> e)
        {
            e.Model.SplitUpIntoTwoUnequalParts = true;
        }

        private void Events_SplitProductEqualParts(object sender, ModelEventArgs<Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel> e)
        {
            e.Model.SplitUpIntoTwoUnequalParts = false;
        }
    }
}
