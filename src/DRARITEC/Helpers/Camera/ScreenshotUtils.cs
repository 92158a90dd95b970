/*
 * Captures the main camera into a texture and saves it as a PNG to a gallery album named after the
 * product. CaptureScreen is a coroutine and must be started with StartCoroutine. It waits for the
 * end of the frame, renders into a temporary target and passes the texture to the callback, which
 * can hand it to SaveImageToPhotoLibrary.
 */
namespace DRARITEC.Helpers.Camera
{
    using QuaroLor;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class ScreenshotUtils
    {
        private const string TAG = "[ScreenshotUtils]";
        
        public static void SaveImageToPhotoLibrary(Texture2D image, Action onError = null)
        {
            SaveImageToPhotoLibrary_Mobile(image, onError);
        }

        private static void SaveImageToPhotoLibrary_Editor(Texture2D image, Action onError = null)
        {
            string filePath = string.Format("{0}/{1}.png", Application.dataPath, Application.productName);
            System.IO.File.WriteAllBytes(filePath, image.EncodeToPNG());
            Log("saved to: " + filePath);
        }

        private static void SaveImageToPhotoLibrary_Mobile(Texture2D image, Action onError = null)
        {
            string folderName = Application.productName;
            // The file name comes from the current time, so each save gets a new name.
            string fileName = string.Format("{0}.png", DateTime.Now.ToUnixTimestamp());

            var mediaSaveCompleteCallback = new NativeGallery.MediaSaveCallback(error =>
            {
                Log(error);
                if (error != null && onError != null)
                    onError();
            });
            
            // onError is called when permission is not granted, and also when the save callback
            // reports an error.
            NativeGallery.Permission permission = NativeGallery.SaveImageToGallery(image, folderName, fileName, mediaSaveCompleteCallback);
            if (permission != NativeGallery.Permission.Granted && onError != null)
                onError();
            
            Log(permission.ToString());
        }
        
        
        public static IEnumerator CaptureScreen(Action<Texture2D> action)
        {
            yield return new WaitForEndOfFrame();

            var width = Screen.width;
            var height = Screen.height;

            // The camera is looked up by object name on every capture; if no object is named "Main
            // Camera", this throws.
            Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
            RenderTexture renderTex = new RenderTexture(width, height, 24);
            camera.targetTexture = renderTex;
            RenderTexture.active = renderTex;

            camera.Render();

            // ReadPixels copies from RenderTexture.active, so it must run before that is reset
            // below.
            Texture2D screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenshot.Apply();

            // Clearing both targets returns the camera to normal on-screen rendering.
            RenderTexture.active = null;
            camera.targetTexture = null;
            UnityEngine.Object.Destroy(renderTex);
            
            action(screenshot);
        }

        private static void Log(string message)
        {
            Debug.Log($"{TAG} {message}");
        }
    }
}
