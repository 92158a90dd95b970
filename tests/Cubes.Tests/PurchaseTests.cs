/*
 * Tests of in-app purchases run through InappController and IAPManager against a store double. The
 * constructor registers the product config and a UTC time provider in the Container and creates
 * the UI and inapp controllers. Each test installs PaidStore through SetStorePaid, starts a buy
 * and answers the parental gate by calling ParentControlWindow directly. It then checks the
 * results gathered from OnPurchaseProcessCompleted and the item states. Because PaidStore delivers
 * the purchase on a later Host.Updating, tests run frames after answering the gate.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using DRARITEC;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.Purchases;
using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.Ui.Purchases;
using DRARITEC.IAP;
using DRARITEC.Save;
using Statistics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityUi.Localization;
using Xunit;

namespace Cubes.Tests
{
    public class PurchaseTests : GameTest
    {
        /// <summary>
        /// Results in the order they arrive. Comparing them with a one-element array proves exactly
        /// one callback.
        /// </summary>
        private readonly List<PurchaseResult> _results = new List<PurchaseResult>();
        private readonly InappController _inapp;

        public PurchaseTests()
        {
            Container.RegisterInstance(Resources.Load<ConfigProducts>("Config/ConfigProducts"));
            Container.RegisterInstance<ITimeProvider>(new UtcTimeProvider());
            new GameObject("UIController").AddComponent<UIController>();
            _inapp = new GameObject("InappController").AddComponent<InappController>();
            // The product id passed with each result is not kept.
            _inapp.OnPurchaseProcessCompleted += (result, id) => _results.Add(result);
        }

        [Fact]
        public void PaidPackBoughtInTheOfferWindowUnlocksOnlyItsItems()
        {
            // This test clicks a button, so it creates the EventSystem that it needs.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            SetStorePaid();
            PurchaseHelper.Instance.ShowItemOffer("CUB003_GREEN", StatisticOffers.Instance.menu);
            var offer = Object.FindObjectOfType<ViewPurchasesOffer>();
            Host.Frame();

            EventSystem.current.Click(offer.transform.Find("Offer1/ButtonBuy").gameObject);
            // Clicking buy opens the parental gate. OnSuccess answers it as if the parent passed.
            Object.FindObjectOfType<ParentControlWindow>().OnSuccess();
            // Two frames let PaidStore's queued delivery run and the offer window close.
            Host.RunFrames(2);

            Assert.Equal(new[] { PurchaseResult.Succeeded }, _results);
            // Unity's == null holds once the offer window has been destroyed.
            Assert.True(offer == null);
            // Only the offered item becomes Purchased, while another pack item stays Purchasable.
            Assert.Equal(PurchaseItemStates.Purchased, PurchaseInfoProvider.Instance.GetPurchaseItemState("CUB003_GREEN"));
            Assert.Equal(PurchaseItemStates.Purchasable, PurchaseInfoProvider.Instance.GetPurchaseItemState("CUB004_YELLOW"));
        }

        [Fact]
        public void PaidBorderRaisesTheGroundLevelAfterTheTutorial()
        {
            // Builds the objects the border purchase works with: settings, scene controller,
            // progress with the "StepComplete" tutorial step done, the tutorial and a border with
            // no granite cells.
            Container.RegisterInstance(ScriptableObject.CreateInstance<Settings>());
            new GameObject("SceneController").AddComponent<SceneController>();
            var progress = new GameObject("PlayerProgress").AddComponent<PlayerProgress>();
            progress.Init();
            progress.CompleteTutorialStep("StepComplete");
            new GameObject("Tutorial").AddComponent<TutorialController>();
            var border = Object.Instantiate(Resources.Load<GroundBorderManager>("Prefabs/GroundBorderManager"));
            border.SetGranits(new CellGridGranit[0]);
            new GameObject("PurchaseSuccessHandler").AddComponent<PurchaseSuccessHandler>();
            Host.RunFrames(2);
            // Level and centre are recorded before the buy, so the purchase's effect can be
            // compared.
            var level = border.CurrentExpanseLevel;
            var center = border.Center.localPosition;
            SetStorePaid();

            _inapp.LaunchBuy("border_1");
            Object.FindObjectOfType<ParentControlWindow>().OnSuccess();
            Host.RunFrames(2);

            Assert.Equal(new[] { PurchaseResult.Succeeded }, _results);
            Assert.Equal(level + 1, border.CurrentExpanseLevel);
            Assert.NotEqual(center, border.Center.localPosition);
        }

        [Fact]
        public void ParentalFailureCancelsThePurchase()
        {
            SetStorePaid();
            var parentalFailed = false;
            _inapp.OnParentalFailed += () => parentalFailed = true;

            _inapp.LaunchBuy("pack_sand");
            // OnFail answers the gate as failed, which must cancel the buy and raise
            // OnParentalFailed.
            Object.FindObjectOfType<ParentControlWindow>().OnFail();
            Host.RunFrames(2);

            Assert.True(parentalFailed);
            Assert.Equal(new[] { PurchaseResult.Cancelled }, _results);
            Assert.False(_inapp.IsProductPurchased("pack_sand"));
        }

        [Fact]
        public void ASubscriptionReceiptArrivingUnboughtStartsNoFreshTerm()
        {
            SetStorePaid();

            // As the store replays an earlier receipt, or restores one from another device.
            ((IStoreListener)IAPManager.Instance).ProcessPurchase(new PurchaseEventArgs(PaidStore.NewProduct("subscription_month", "old-receipt")));

            Assert.False(_inapp.IsProductPurchased("subscription_month"));
            Assert.False(PurchaseInfoProvider.Instance.IsSubscriptionPurchased);
        }

        /// <summary>Hands the purchase manager a store double that takes every payment, as Unity hands a listener its store.</summary>
        internal static void SetStorePaid()
        {
            // IAPManager is treated as a Unity IStoreListener. PaidStore is passed twice because
            // it serves as both the controller and the extension provider.
            var listener = (IStoreListener)IAPManager.Instance;
            var store = new PaidStore(listener, IAPManager.Instance.GetProducts().Select(p => p.Id));
            listener.OnInitialized(store, store);
        }

        /// <summary>A store double for tests only: every purchase succeeds on the next frame with a receipt.</summary>
        private class PaidStore : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener _listener;

            public PaidStore(IStoreListener listener, IEnumerable<string> ids)
            {
                _listener = listener;
                // Products are built from the manager's own ids with no receipt, so none starts
                // out owned.
                products = new ProductCollection(ids.Select(id => NewProduct(id, null)));
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                // The paid product carries a receipt, so the listener sees a completed payment.
                var paid = NewProduct(product.definition.id, "paid-receipt");
                System.Action once = null;
                // The handler is declared null first so that the lambda can refer to itself. It
                // unsubscribes before calling ProcessPurchase, so the delivery runs exactly once,
                // on the next Host.Updating.
                once = () =>
                {
                    Host.Updating -= once;
                    _listener.ProcessPurchase(new PurchaseEventArgs(paid));
                };
                Host.Updating += once;
            }

            /// <summary>
            /// Answers every extension request with this object. The cast succeeds only for
            /// extension interfaces that PaidStore implements, such as IAppleExtensions.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            /// <summary>
            /// Reports a successful restore at once, without replaying any purchases.
            /// </summary>
            public void RestoreTransactions(System.Action<bool> callback) => callback(true);

            public void ContinuePromotionalPurchases()
            {
            }

            /// <summary>
            /// Every product is non-consumable and priced at 1 USD. A null receipt leaves a product
            /// unowned, while a receipt makes it look paid.
            /// </summary>
            internal static Product NewProduct(string id, string receipt) =>
                new Product(new ProductDefinition(id, UnityEngine.Purchasing.ProductType.NonConsumable), new ProductMetadata("$1", id, "", "USD", 1m), receipt);
        }
    }
}
