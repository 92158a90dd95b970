/*
 * Triggers a short Android haptic tick. Awake reads the CLOCK_TICK constant and the current
 * activity's mUnityPlayer object through JNI once, and Execute asks that object to
 * performHapticFeedback with it, so Awake must run first.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Assets.Scripts
{
    public class HapticFeedbackManager : SceneObject
    {
        int HapticFeedbackConstantsKey;
        AndroidJavaObject UnityPlayer;

        public override void Awake()
        {
            base.Awake(); 
            HapticFeedbackConstantsKey = new AndroidJavaClass("android.view.HapticFeedbackConstants").GetStatic<int>("CLOCK_TICK");
            UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer");
        }
        public void Execute()
        {
            UnityPlayer.Call<bool>("performHapticFeedback", HapticFeedbackConstantsKey);
        }
    }
}
