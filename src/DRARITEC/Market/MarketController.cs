/*
 * Owns the market: on Awake it survives scene loads, adds a Manifest and a web view controller to
 * its own GameObject and starts the manifest sync. ShowMarket opens the synced index page only
 * once the manifest reports Inited. Link clicks in the web view come back through
 * ShowParentControl, which raises NeedParentalControl; a listener approves by calling
 * OnParentalControlPassed, which opens the deferred link.
 */
using System;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Market
{
    public class MarketController : SceneObject
    {
        public event Action NeedParentalControl;

        private Manifest _manifest;
        private UniWebViewController _uniWebViewController;

        public void OnParentalControlPassed()
        {
            Debug.LogError("[Market] parental control passed");
            _uniWebViewController.OpenDeferredMarketLink();
        }
        
        public bool IsReadyToShowMarket { get { return _manifest.Inited; } }

        public void ShowMarket()
        {
            if(!IsReadyToShowMarket)
            {
                Debug.LogError("[Market] is not ready");
                return;
            }

            _uniWebViewController.Show(_manifest.MarketURL);
        }

        internal void ShowParentControl()
        {
            Debug.LogError("[Market] showing parental control");

            // With no subscriber nothing happens and the link simply stays deferred.
            NeedParentalControl?.Invoke();
        }

        public override void Awake()
        {
            DontDestroyOnLoad(gameObject);

            _manifest = gameObject.AddComponent<Manifest>();
            _uniWebViewController = gameObject.AddComponent<UniWebViewController>();

            StartCoroutine(_manifest.Init());
            base.Awake();
        }

    }

    

}
