/*
 * Opens purchase offer windows that pair one configured product with the single subscription
 * product, and falls back to a banner when the window closes with neither one bought.
 * ShowPurchaseOffer picks a random unpurchased object pack, or else the first unpurchased border
 * product, while ShowItemOffer offers the pack that contains a given item. Both paths send a show
 * statistic, fill the view with titles and prices from InappController, and hook the window's
 * Closed event.
 */
using System.Linq;
using DRARITEC.Cubes.Ui.Purchases;
using UnityEngine;
using UnityUi.Localization;
using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.Config;
using Statistics;
using DRARITEC.Generic.Extensions;

namespace DRARITEC.Cubes.Purchases {
	public class PurchaseHelper : DependencyObject {
		private static PurchaseHelper _instance;

		/// <summary>
		/// Created on first access and shared from then on.
		/// </summary>
		public static PurchaseHelper Instance => _instance ?? ( _instance = new PurchaseHelper(  ) );

		[UnityDI.Dependency]
		public ConfigProducts ConfigProducts { get; private set; }
		[UnityDI.Dependency]
		public InappController InappController { get; set; }
		[UnityDI.Dependency]
		public UIController UiController { get; set; }
		[UnityDI.Dependency]
		public BannerManager BannerManager { get; private set; }

		private void InitOfferViewForItem(ViewPurchasesOffer view, string itemId, string from) {
			// First throws when no objects pack lists the item.
			var productObjects = ConfigProducts.Products.OfType<ConfigProductObjectsPack>().First(cp => cp.ObjectIds.Contains(itemId));
			InitOfferView(view, productObjects.Id, from);
		}

		private void InitOfferView(ViewPurchasesOffer view, string purchaseId, string from) {
			var product1 = ConfigProducts.Products.First(p => p.Id == purchaseId);
			// Single requires exactly one subscription product in the config, and that product
			// always fills the second slot of the view.
			var product2 = ConfigProducts.Products.OfType<ConfigProductSubscription>().Single();
                
			StatisticOffers.Instance.SendShowOrBuyOffersStat(StatisticsEventkey.Show, from, purchaseId);
			
			view.Init(purchaseId, product2.Id, from);

			LocalizeOffer(view, product1, product2);
		}
        
		private void LocalizeOffer(ViewPurchasesOffer view, BaseConfigProduct product1, BaseConfigProduct product2) {
			view.TextTitle1.text = Localization.Get(product1.LocKeyTitle);
			var price = InappController.GetPriceById(product1.Id);
			// A non-empty price is inserted into the purchase text. An empty one from GetPriceById
			// selects the no-internet text instead.
			view.TextButton1.text = price.IsNotEmpty() ? string.Format(Localization.Get(product1.LocKeyPurchase), price) : Localization.Get(product1.LocKeyPurchaseNoInternet);

			view.TextTitle2.text = Localization.Get(product2.LocKeyTitle);
			price = InappController.GetPriceById(product2.Id);
			view.TextButton2.text = price.IsNotEmpty() ? string.Format(Localization.Get(product2.LocKeyPurchase), price) : Localization.Get(product2.LocKeyPurchaseNoInternet);
		}

		public void ShowPurchaseOffer(string from) {
			// Object packs come first. A border product is offered only once every pack has been
			// bought, and its source is tilePack instead of from.
			var productObjectsArray = ConfigProducts.Products.OfType<ConfigProductObjectsPack>().Where(p => !InappController.IsProductPurchased(p.Id)).ToArray();
			if (productObjectsArray.Any()) {
				ShowOffer(productObjectsArray.RandomElement().Id, from);
				return;
			}

			var productBorder = ConfigProducts.Products.OfType<ConfigProductBorder>().FirstOrDefault(p => !InappController.IsProductPurchased(p.Id));
			if (productBorder) {
				ShowOffer(productBorder.Id, StatisticOffers.Instance.tilePack);
			}
		}

		public void ShowItemOffer(string itemId, string from) {
			var itemState = PurchaseInfoProvider.Instance.GetPurchaseItemState(itemId);
			// Only items in the Purchasable state get an offer; any other state returns without
			// opening a window.
			if (itemState != PurchaseItemStates.Purchasable) {
				return;
			}
			
			var window = UiController.OpenWindow("PurchaseOfferWindow");
			var view = window.GetComponent<ViewPurchasesOffer>();
			
			InitOfferViewForItem(view, itemId, from);
			
			window.Closed += w => {
				// Buying either of the offered products suppresses the banner; otherwise the
				// banner is requested with a delay of 0.2.
				var isPurchased = InappController.IsProductPurchased(view.PurchaseId1) || InappController.IsProductPurchased(view.PurchaseId2);
				if (!isPurchased) {
					BannerManager.ShowBannerIfPossibleWithDelay(0.2f);
				}
			};
		}    
        
		private void ShowOffer(string purchaseId, string from) {
			var window    = UiController.OpenWindow("PurchaseOfferWindow");
			var view = window.GetComponent<ViewPurchasesOffer>();
			InitOfferView(view, purchaseId, from);
            
			window.Closed += w => {
				var isPurchased = InappController.IsProductPurchased(view.PurchaseId1) || InappController.IsProductPurchased(view.PurchaseId2);
				if (!isPurchased) {
					BannerManager.ShowBannerIfPossibleWithDelay(0.2f);
				}
			};
		}
	}
}
