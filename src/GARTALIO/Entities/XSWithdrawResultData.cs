/*
 * Payload of a withdraw message: status code, message and a refresh flag.
 */
namespace GARTALIO.Entities
{
    public class XSWithdrawResultData
    {
        public int code;
    
        public string msg;
        
        public bool refresh;
    }
}
