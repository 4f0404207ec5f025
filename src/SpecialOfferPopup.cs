/*
 * Shows a special offer popup and handles buying it. Initialise records when and how often this
 * offer was shown, then fills the texts, prices and image from the offer and the product list, and
 * keeps the offer. The call-to-action button later buys the kept offer, so Initialise must run
 * first. A successful purchase passes 1 to the inherited callback and closes the popup. Closing
 * without buying only plays a sound and closes.
 */
using Core.Utils;
using Core.Analytics;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Core;
using Core.Audio;
using Core.Quest;
using Core.Events;
using Game.Quest;
using Evrario.Market;
using LanneVik;

public class SpecialOfferPopup : PopupBase
{
	public const string PREFAB_NAME = "Prefabs/Popups/SpecialOfferPopup";
	[SerializeField] private Text m_titleText;
	[SerializeField] private Text m_subtitleText;
	[SerializeField] private Text m_bodyText;
	[SerializeField] private Text m_offerText;
	[SerializeField] private Text m_offerDescriptorText;
	[SerializeField] private Text m_cbaButtonText;
	[SerializeField] private RawImage m_mainImage;
	private ProductSpecialOffer m_specialOffer;

	public void Initialise(ProductSpecialOffer specialOffer, Texture2D texture)
	{
		SaveDataManager.SetLong("last_offer_time", Date.GetEpochTimeMills());
		// The display count, time and current boot and session counts are stored per offer, keyed
		// by objectID; for example, a stored count of 2 becomes 3.
		int repeatShownCount = SaveDataManager.GetInt("repeat_shown_count", specialOffer.objectID, 0);
		SaveDataManager.SetInt("repeat_shown_count", specialOffer.objectID, (repeatShownCount + 1));
		SaveDataManager.SetLong("repeat_cooldown_last_shown_time", specialOffer.objectID, Date.GetEpochTimeMills());
		SaveDataManager.SetInt("repeat_cooldown_boots_at_last_shown", specialOffer.objectID, Core.Utils.MonoSingleton<UseStatsManager>.Instance.GetNumberOfBoots());
		SaveDataManager.SetInt("repeat_cooldown_sessions_at_last_shown", specialOffer.objectID, Core.Utils.MonoSingleton<UseStatsManager>.Instance.GetNumberOfSessions());
		
		Dispatcher.SendEvent("special_offer_popup", "product_id", specialOffer.productCode);
		m_specialOffer = specialOffer;
		m_titleText.text = specialOffer.title;
		m_subtitleText.text = specialOffer.subtitle;
		m_bodyText.text = specialOffer.body;
		// Without an old product code, the old-price fields are hidden. With one, they are filled
		// only when that product is found; otherwise they keep their prefab contents.
		if(string.IsNullOrEmpty(specialOffer.oldProductCode))
		{
			m_offerText.gameObject.SetActive(false);
			m_offerDescriptorText.gameObject.SetActive(false);
		}
		else
		{
			Product oldProduct = MonoSingleton<ProductManager>.Instance.GetProductFromProductCode(specialOffer.oldProductCode);
			if(oldProduct != null)
			{
				m_offerText.text = oldProduct.localizedPrice;
				m_offerDescriptorText.text = specialOffer.previousPricingDescriptor;
			}
		}
		Product product = MonoSingleton<ProductManager>.Instance.GetProductFromProductCode(specialOffer.productCode);
		if(product != null)
		{
			// The descriptor and the localized price are joined with one space; for example, "Now"
			// and "$1.99" give "Now $1.99".
			m_cbaButtonText.text = specialOffer.currentPricingDescriptor + " " + product.localizedPrice;
		}
		if(texture != null)
		{
			m_mainImage.texture = texture;
		}
	}

	public void OnCTAPressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot("AUDIO_SFX_CONFIRM");
		// With no network, no purchase is started and the no-connection popup is shown instead.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
		}
		else
		{
			MonoSingleton<ProductManager>.Instance.BuyProduct(m_specialOffer.productCode, ProductPurchased);
		}
	}

	public void OnClosePressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot("AUDIO_SFX_NOT_NOW");
		Close();
	}

	private void ProductPurchased(Product product, ProductManager.PurchaseResult result)
	{
		if(result == ProductManager.PurchaseResult.SUCCESS)
		{
			m_callback(1);
			Close();
		}
		// This event is sent for every purchase result, not only for success.
		SpecialOfferEvents.SendSpecialOfferPurchased(product, result);
	}
}
