/*
 * Payload of a wxbind message: a status code and a message.
 */
namespace GARTALIO.Entities
{
    public class XSWxBindResultData
    {
        public int code;
        public string msg;
    }
}
