/*
 * Payload of a toast message; callback shows its msg as a toast.
 */
using Newtonsoft.Json;

namespace GARTALIO.Entities
{
    public class XSToastResultData
    {
        public string msg;
    }
}
