/*
 * Payload of a redpacket_got message: status code, claimed configId, message text and reward.
 */
namespace GARTALIO.Entities
{
    public class XSRedpacketGotResultData
    {
        public int code;
        
        public string configId;
        
        public string msg;
        
        public int reward;
    }
}
