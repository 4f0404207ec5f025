using System.Runtime.InteropServices;
using UnityEngine;

namespace Core.Utils
{
    public class NativeShare
    {
#if UNITY_IOS && !UNITY_EDITOR
        [DllImport("__Internal")]
        private static extern void sharePost(string url, string message);

        [DllImport("__Internal")]
        private static extern void sharePostWithImage(string url, byte[] img, int size, string filename);
#endif

        public static void PostUrl(string url, string message)
        {
#if UNITY_IOS && !UNITY_EDITOR
	        if (message == "") sharePost(url, null);
            else sharePost(url, message);
#endif
        }

        public static void PostImage(string url, Texture2D image)
        {
#if UNITY_IOS && !UNITY_EDITOR
	        var rawTextureData = image.GetRawTextureData();
            byte[] imageBytes = new byte[rawTextureData.Length];
            rawTextureData.CopyTo(imageBytes, 0);

            var filename = "IMG_" + System.DateTime.Now.ToString("ddMMyyyy") + "_" + System.DateTime.Now.ToString("HHmmss");

          sharePostWithImage(url, imageBytes, rawTextureData.Length, filename);
#endif
        }
    }
}
