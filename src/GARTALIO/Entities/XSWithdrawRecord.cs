/*
 * One withdraw history entry from the records payload: id, time text, amount, status, reason and
 * detail text.
 */
namespace GARTALIO.Entities
{
    public class XSWithdrawRecord
    {
        public long id;

        public string date;
        
        public float amount;
        
        public int status;

        /// <summary>
        /// 提现原因
        /// </summary>
        public string msg;

        /// <summary>
        /// 详情
        /// </summary>
        public string info;
    }
}
