using Core;
using Evrario.Market;

/// <summary>
/// The game's boot object: the first scene holds it with the root canvas and the GDPR data, and it
/// runs the default init list, with the bank and currencies fetched beside the products.
/// </summary>
public class GameBootstrap : Bootstrap
{
	protected override void InitProductManager()
	{
		base.InitProductManager();

		BankManager.Instance.Touch();
	}
}
