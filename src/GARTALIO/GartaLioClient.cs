/*
 * Chooses the SDK implementations once, in the static constructor: native bridges on Android and
 * mocks on every other platform, including the editor. The fields are readonly, so all callers
 * share one instance of each API for the life of the app.
 */
using UnityEngine;
using GARTALIO.Contract;

namespace GARTALIO
{
    public static class GartaLioClient
    {
        public static readonly IXSSdkCoreApi CoreApi;
        public static readonly IXSSdkAdApi AdApi;
        public static readonly IXSSdkBusiApi BusiApi;

        static GartaLioClient()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                CoreApi = new Impl.Android.GartaLioCoreApiAndroid();
                AdApi = new Impl.Android.GartaLioAdApiAndroid();
                BusiApi = new Impl.Android.GartaLioBusiApiAndroid();
            }
            else
            {
                CoreApi = new Impl.Mock.GartaLioCoreApiMock();
                AdApi = new Impl.Mock.GartaLioAdApiMock();
                BusiApi = new Impl.Mock.GartaLioBusiApiMock();
            }
        }
    }
}
