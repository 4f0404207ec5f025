// The Evrario.Social namespace: XPRewardScreen imports it, and nothing in it is used by the game's
// scripts, so it declares no types.
namespace Evrario.Social
{
}
