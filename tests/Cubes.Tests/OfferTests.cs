using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes;
using DRARITEC.Cubes.Purchases;
using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.Ui.Purchases;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityUi.Localization;
using Xunit;

namespace Cubes.Tests
{
    /// <summary>Purchase offers in a game run from the start, after the tutorial, on the unpaid billing stand-in.</summary>
    public class OfferTests : GameTest
    {
        private readonly List<string> _log = new List<string>();

        public OfferTests()
        {
            Application.logMessageReceived += (condition, stack, type) => _log.Add(type + " " + condition);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; // Host.Reset keeps it
            ZPlayerPrefs.SetString("ProgressTutorial", "{\"_tutorialStepComplete\":[\"StepComplete\"]}");
            StartGame();
            Host.RunSeconds(6f);
        }

        [Fact]
        public void LockedIconClickOffersItsPackAndTheSubscriptionAndBuyingFailsOnTheStandIn()
        {
            var icon = Object.FindObjectsOfType<IconController>().First(i => i.DragElementData.PrefabName == "CUB003_GREEN");

            EventSystem.current.Click(icon.gameObject);
            Host.Frame();
            var offer = Object.FindObjectOfType<ViewPurchasesOffer>();

            Assert.Equal("PurchaseOfferWindow", offer.name);
            Assert.Equal(new[] { "pack_sand", "subscription_month" }, new[] { offer.PurchaseId1, offer.PurchaseId2 });
            Assert.Equal(Localization.Get("PRODUCT_PACK_SAND_TITLE"), offer.TextTitle1.text);
            Assert.Equal(Localization.Get("PRODUCT_SUBSCRIPTION_TITLE"), offer.TextTitle2.text);
            Assert.Equal(string.Format(Localization.Get("PRODUCT_PURCHASE"), "$0.99"), offer.TextButton1.text);
            Assert.Contains(_log, l => l.StartsWith("Log AppMetrica: event Offer") && l.Contains("Show"));

            EventSystem.current.Click(offer.transform.Find("Offer1/ButtonBuy").gameObject);
            Object.FindObjectOfType<ParentControlWindow>().OnSuccess();
            Host.RunFrames(3);

            Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == Localization.Get("PURCHASE_FAILED"));
            Assert.Equal(PurchaseItemStates.Purchasable, PurchaseInfoProvider.Instance.GetPurchaseItemState("CUB003_GREEN"));
        }
        [Fact]
        public void SettingsRestoreButtonRestoresNothingOnTheStandIn()
        {
            EventSystem.current.Click(GameObject.Find("MenuPanel/RightEdge/Root/ButtonSettings"));
            Object.FindObjectOfType<ParentControlWindow>().OnSuccess();
            Host.Frame();
            Assert.True(EventSystem.current.Click(GameObject.Find("SettingsWindow/ButtonRestore")));
            Host.RunFrames(3);

            Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == Localization.Get("RESTORE_INAPP_SUCCESS"));
            Assert.Equal(PurchaseItemStates.Purchasable, PurchaseInfoProvider.Instance.GetPurchaseItemState("CUB003_GREEN"));
        }

        [Fact]
        public void BuyingOfflineShowsTheNoInternetMessageWithoutTheGate()
        {
            EventSystem.current.Click(Object.FindObjectsOfType<IconController>().First(i => i.DragElementData.PrefabName == "CUB003_GREEN").gameObject);
            Host.Frame();
            Application.internetReachability = NetworkReachability.NotReachable;

            EventSystem.current.Click(Object.FindObjectOfType<ViewPurchasesOffer>().transform.Find("Offer1/ButtonBuy").gameObject);
            Host.Frame();

            Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == Localization.Get("MESSAGE_NO_INTERNET"));
            Assert.Null(Object.FindObjectOfType<ParentControlWindow>());
        }

        [Fact]
        public void PaidSubscriptionUnlocksEveryPackAndItsIcons()
        {
            PurchaseTests.SetStorePaid();
            var icon = Object.FindObjectsOfType<IconController>().First(i => i.DragElementData.PrefabName == "CUB004_YELLOW");
            EventSystem.current.Click(icon.gameObject);
            Host.Frame();

            EventSystem.current.Click(Object.FindObjectOfType<ViewPurchasesOffer>().transform.Find("Offer2/ButtonBuy").gameObject);
            Object.FindObjectOfType<ParentControlWindow>().OnSuccess();
            Host.RunFrames(3);

            Assert.True(PurchaseInfoProvider.Instance.IsSubscriptionPurchased);
            Assert.Equal(PurchaseItemStates.Purchased, PurchaseInfoProvider.Instance.GetPurchaseItemState("CUB003_GREEN"));
            Assert.All(Object.FindObjectsOfType<IconController>(), i => Assert.Equal(i.DragElementData.Icon, i.Image.sprite));
            Assert.Contains(_log, l => l.StartsWith("Log AppMetrica: event Offer") && l.Contains("subscribe"));
        }
    }
}
