/*
 * Sends a UnityWebRequest, waits for it, and unwraps a JSON envelope of status, msg and data into
 * the typed data. Transport failures and envelope statuses other than 200 become an ApiException
 * with code -1, -2 or -3, so callers get either data or an exception.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Api.Entities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

namespace Api
{
    public static class ApiClient
    {
        /// <summary>
        /// A buffer handler is added only when none is set, so the body text can be read. Any
        /// result other than ConnectionError or ProtocolError, success included, is parsed as the
        /// envelope, and an envelope status of 200 is the only one that returns data.
        /// </summary>
        private static async Task<TData> ExecuteApiRequest<TData>(UnityWebRequest request)
        {
            if (request.downloadHandler == null)
            {
                request.downloadHandler = new DownloadHandlerBuffer();
            }

            await request.SendWebRequest();

            // Check for errors.
            if (request.result == UnityWebRequest.Result.ConnectionError)
            {
                throw new ApiException(-1, "网络连接失败，请重试");
            }
            else if (request.result == UnityWebRequest.Result.ProtocolError)
            {
                throw new ApiException(-2, "网络请求错误，请重试");
            }
            else
            {
                ApiResult<TData> result = JsonConvert.DeserializeObject<ApiResult<TData>>(request.downloadHandler.text);

                if (result.status != 200)
                {
                    throw new ApiException(-3, result.msg);
                }

                return result.data;
            }
        }

        public static async Task<List<PictureInfo>> GetPictureInfos(int pageNum)
        {
            using (var request = UnityWebRequest.Get(ApiDefine.BaseUrl + "list?page_num=" + pageNum))
            {
                return await ExecuteApiRequest<List<PictureInfo>>(request);
            }
        }
    }
}
