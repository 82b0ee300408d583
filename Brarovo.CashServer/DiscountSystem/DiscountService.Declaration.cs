using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.DiscountSystem{
internal sealed partial class DiscountService : ServiceBase, IDiscountService {
}
}
