/*
 * One withdraw option; FromJson files it as new-user when type is 1, otherwise as no-limit.
 */
namespace GARTALIO.Entities
{
    public class XSWithdrawConfig
    {
        public int id;
    
        public string balance;
    
        public int type;

        public int residue;
        
        public int daysUp;
    }
}
