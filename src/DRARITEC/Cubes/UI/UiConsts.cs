/*
 * String names for windows and pop-ups, kept in one place so callers use constants instead of
 * literals.
 */
namespace DRARITEC.Cubes.UI
{
    public class UiConsts
    {
        /// <summary>
        /// At run time only the values matter. Several constant names differ from their strings,
        /// for example WindowDream holds UnknownObjectPopUp, so go by the value when matching an
        /// asset.
        /// </summary>
        public const string TutorialPrefab = "TutorialWindow";
        public const string ParentPrefab = "ParentControlWindow";
        public const string TutorialBorcderExpanseWindow = "TutorialBorderExpanseWindow";
        public const string ReceiptPrefab = "ReceiptWindow";
        public const string MainMenuPrefab = "MainMenuWindow";
        public const string SettingsWindow = "SettingsWindow";
        public const string GameHudPrefab = "GameHud";
        public const string MarketPrefab = "MarketWindow";
        public const string NewObjectPrefab = "NewObjectPopUp";
        public const string BublePrefab = "BubleWindow";
        public const string WindowDream = "UnknownObjectPopUp";
        public const string ArWindow = "ArWindow";
        public const string WindowDialog = "DialogWindow";
        public const string MessageWindow = "MessageWindow";
        public const string WindowMissions = "MissionPopUp";
        public const string WindowPurchaseOffer = "PurchaseOfferWindow";
        public const string AllObjectsAvailableWindow = "AllObjectsPopUp";
        public const string SoundAdvicePopup = "SoundAdvice";
        public const string SubscriptionParentPrefab = "OfferParentControlPanel";
    }
}
