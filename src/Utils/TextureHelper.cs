/*
 * Downloads an image from a URL into a Texture2D, awaiting the request through the AsyncOperation
 * awaiter extension; the request is disposed when the method returns.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Utils
{
    public static class TextureHelper
    {
        public static async Task<Texture2D> Download(string url)
        {
            using (var request = UnityWebRequestTexture.GetTexture(url))
            {
                await request.SendWebRequest();
                return DownloadHandlerTexture.GetContent(request);
            }
        }    
    }
}
