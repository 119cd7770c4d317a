/*
 * Holds the base address that ApiClient puts in front of each request path.
 */
namespace Api
{
    public static class ApiDefine
    {
        public const string BaseUrl = "http://api.example:8098/game/pintu/";
    }
}
