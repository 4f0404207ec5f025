// Namespaces the game's scripts import (SpecialOfferPopup: Core.Quest, Game.Quest; XPRewardScreen:
// Wanted.MiniGame) without using any of their types; declared so that those imports resolve.
namespace Core.Quest
{
}

namespace Game.Quest
{
}

namespace Wanted.MiniGame
{
}
