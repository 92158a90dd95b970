/*
 * Hosts the market page in an in-app web view and turns messages from the page into store links
 * gated by parental control. Show builds the view lazily and loads a URL. A "close" message or the
 * view's own close request destroys it, while any other message path is stored as a deferred store
 * id and passed to MarketController, whose approval later calls OpenDeferredMarketLink. On pause
 * the view is hidden, and on resume it is rebuilt at the same URL.
 */
using UnityEngine;

namespace DRARITEC.Market
{
    public class UniWebViewController : MonoBehaviour
    {
        public MarketController MarketController;
        private UniWebView _webView;
        /// <summary>
        /// Message path of the last clicked link, waiting for parental approval; null means there
        /// is nothing to open.
        /// </summary>
        private string _deferredMarketLink;

        public void Show(string url)
        {
            // The view is destroyed on every close, so the first Show after a close builds a new
            // one.
            if(_webView == null)
            {
                InitWebView();
            }

            _webView.Load(url);
            _webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        }

        public void OpenDeferredMarketLink()
        {
            // The link is not cleared after opening, so a second approval opens it again.
            if(_deferredMarketLink != null)
            {
                OpenMarketURL(_deferredMarketLink);
            }
        }

        private void InitWebView()
        {
            // Reuses a GameObject named "WebView" if one exists; CloseWebView destroys that whole
            // object, not just the component.
            var webViewObject = GameObject.Find("WebView") ?? new GameObject("WebView");
            _webView = webViewObject.AddComponent<UniWebView>();

            _webView.insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
            _webView.toolBarShow = false;
            _webView.SetShowSpinnerWhenLoading(true);
            // Loading alone does not display the view; Show displays it explicitly.
            _webView.autoShowWhenLoadComplete = false;

            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
        }

        private void Awake()
        {
            // MarketController adds this component to its own GameObject, so the lookup finds it
            // there.
            MarketController = GetComponent<MarketController>();
        }

        private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            Debug.Log("[Market] Message: " + (message.path == null ? "null" : message.path));

            switch(message.path)
            {
                case "close":
                    CloseWebView();
                    break;
                default:
                    // Any path other than "close", including null, is treated as a store item id.
                    string url = message.path;
                    OnClickOnLink(url);
                    break;
            }
        }

        private bool OnWebViewShouldClose(UniWebView webView)
        {
            CloseWebView();
            return true;
        }

        [ContextMenu("TestClickOnLinkInEditor")]
        private void TestClickOnLinkInEditor()
        {
            // Passing null runs the parental-control flow with no link, so a later approval opens
            // nothing.
            OnClickOnLink(null);
        }

        private void OnClickOnLink(string url)
        {
            // Stored before the event is raised because a listener may approve at once and call
            // OpenDeferredMarketLink within that call.
            _deferredMarketLink = url;
            MarketController.ShowParentControl();
            CloseWebView();
        }

        private void OpenMarketURL(string url)
        {            
            string marketURL = createMarketURL(url);

            Debug.Log("[Market] Open market url: " + marketURL);
            Application.OpenURL(marketURL);
        }

        private void OnApplicationPause(bool pause)
        {
            if(_webView != null)
            {
                if(pause)
                {
                    _webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
                }
                else
                {
                    Debug.Log("[Market] reopened");
                    //после сворачивания и закрытия магазина окнами для перехода в другую книгу, магазин уже не работает
                    //чтобы отображался, нужно его заново создать и показать
                    var url = _webView.url;
                    this.CloseWebView();
                    this.Show(url);
                }
            }
        }

        private void OnDestroy()
        {
            CloseWebView();
        }

        private string createMarketURL(string url)
        {
            // The id is appended as the query value of a fixed store-details URL that the device's
            // store app handles.
            url = "market://details?id=" + url;
            return url;
        }

        /// <summary>
        /// Unsubscribing first stops handlers from running on a view that is going away; nulling
        /// the field lets Show, pause handling and repeated calls see that no view exists.
        /// </summary>
        private void CloseWebView()
        {
            if(_webView != null)
            {
                _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
                _webView.OnReceivedMessage -= OnReceivedMessage;
                _webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);

                Destroy(_webView.gameObject);
                _webView = null;
            }
        }

    }
}
