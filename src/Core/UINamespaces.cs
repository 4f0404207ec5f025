// Namespaces the game's scripts import without using any of their types (CrossPromotion:
// Core.Resolutions, Core.UI; XPRewardScreen: Core.UI); declared so that those imports resolve.
namespace Core.Resolutions
{
}

namespace Core.UI
{
}
