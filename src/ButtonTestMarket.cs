/*
 * Test harness for the market: polls once per frame until the controller reports readiness and
 * then turns the button green, answers every parental-control request by passing it at once, and
 * Click opens the market.
 */
using DRARITEC.Market;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ButtonTestMarket : MonoBehaviour
{
    public Image Button;

    public MarketController MarketController;

    void Start()
    {
        StartCoroutine(WaitWhileLoadingMarket());
        MarketController.NeedParentalControl += () => MarketController.OnParentalControlPassed();
    }

    private IEnumerator WaitWhileLoadingMarket()
    {
        while(!MarketController.IsReadyToShowMarket)
            yield return new WaitForEndOfFrame();

        Button.color = Color.green;
    }

    [ContextMenu("Click")]
    public void Click()
    {
        MarketController.ShowMarket();
    }

}
