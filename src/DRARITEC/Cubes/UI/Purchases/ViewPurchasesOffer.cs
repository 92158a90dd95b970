/*
 * Content of the purchase offer window: a product and the subscription side by side, each with a
 * title and a buy button. PurchaseHelper fills the texts and the two ids through Init. A buy button
 * launches the purchase through InappController; when it succeeds the buy statistic is sent (the
 * subscription also as bought instead of the first product) and the window closes.
 */
using DRARITEC.Cubes.Purchases;
using DRARITEC.Cubes.UI;
using Statistics;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.Ui.Purchases
{
    [RequireComponent(typeof(Window))]
    public class ViewPurchasesOffer : SceneObject
    {
        public Text TextTitle1;
        public Text TextTitle2;
        public Text TextButton1;
        public Text TextButton2;

        [SerializeField]
        private Button _buttonBuy1;
        [SerializeField]
        private Button _buttonBuy2;

        private string _from;
        private string _purchasingId;

        [Dependency]
        public InappController InappController { get; private set; }

        public string PurchaseId1 { get; private set; }

        public string PurchaseId2 { get; private set; }

        public void Init(string id1, string id2, string from)
        {
            PurchaseId1 = id1;
            PurchaseId2 = id2;
            _from = from;
        }

        private void Start()
        {
            _buttonBuy1.onClick.AddListener(() => Buy(PurchaseId1));
            _buttonBuy2.onClick.AddListener(() => Buy(PurchaseId2));
            InappController.OnPurchaseProcessCompleted += OnPurchaseProcessCompleted;
        }

        private void OnDestroy()
        {
            InappController.OnPurchaseProcessCompleted -= OnPurchaseProcessCompleted;
        }

        private void Buy(string purchaseId)
        {
            if (InappController.LaunchBuy(purchaseId))
            {
                _purchasingId = purchaseId;
            }
        }

        private void OnPurchaseProcessCompleted(PurchaseResult result, string purchaseId)
        {
            // Only the purchase this window started counts.
            if (purchaseId != _purchasingId)
            {
                return;
            }
            _purchasingId = null;
            if (result != PurchaseResult.Succeeded)
            {
                return;
            }

            StatisticOffers.Instance.SendShowOrBuyOffersStat(StatisticsEventkey.Buy, _from, purchaseId);
            if (purchaseId == PurchaseId2)
            {
                StatisticOffers.Instance.SendBuySubcription(PurchaseId1);
            }
            GetComponent<Window>().Close();
        }
    }
}
