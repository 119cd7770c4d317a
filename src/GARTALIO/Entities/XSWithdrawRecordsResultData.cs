/*
 * Payload of a withdraw_record message: status code, message and the record list.
 */
using System.Collections.Generic;

namespace GARTALIO.Entities
{
    public class XSWithdrawRecordsResultData
    {
        public int code;

        public string msg;

        public List<XSWithdrawRecord> data;
    }
}
