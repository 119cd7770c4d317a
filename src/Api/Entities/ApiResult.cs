/*
 * Shapes of the JSON that ApiClient reads; Newtonsoft fills these public fields by matching key
 * names.
 */
using Newtonsoft.Json;

namespace Api.Entities
{
    public class ApiResult<TData>
    {
        public int status;
        public string msg;
        public TData data;
    }

    public class PictureInfo
    {
        public long id;
        public string keyword;
        public string labels;
        public string pic;
    }
}
