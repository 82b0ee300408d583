// A namespace that a first-commit file names (a using alias: 015 V8 NotificationService.SubscriptionHandlers.cs) but
// takes no type from; declared here so that directive resolves.

namespace Localization.Front
{
}
