/*
 * Fills one row of the withdraw records list with the date, amount, message and a status icon from
 * the XSWithdrawRecord passed to SetupData.
 */
using UnityEngine;
using UnityEngine.UI;
using GARTALIO.Entities;

namespace Dialogs.Withdraw
{
    public class RecordChild : MonoBehaviour
    {
        private Text _textDate;
        private Text _textAmount;
        private Text _textMessage;
        private Image _imgStatus;
        public Sprite sprStatusPass;
        public Sprite sprStatusDoing;
        public Sprite sprStatusRefuse;
        private XSWithdrawRecord _record;

        private void Awake()
        {
            _textDate = transform.Find("Background/Date").GetComponent<Text>();
            _textAmount = transform.Find("Background/Amount").GetComponent<Text>();
            _textMessage = transform.Find("Background/Message").GetComponent<Text>();
            _imgStatus = transform.Find("Background/Status").GetComponent<Image>();
        }

        public void SetupData(XSWithdrawRecord record)
        {
            _record = record;
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            _textDate.text = _record.date;
            // The amount is shown as received with the currency suffix appended, without number
            // formatting.
            _textAmount.text = _record.amount + "元";
            // Status 1 picks the pass sprite and 2 the refuse sprite; any other value, 0 included,
            // shows the in-progress sprite.
            if (_record.status == 1)
            {
                _imgStatus.sprite = sprStatusPass;
            }
            else if (_record.status == 2)
            {
                _imgStatus.sprite = sprStatusRefuse;
            }
            else
            {
                _imgStatus.sprite = sprStatusDoing;
            }

            _textMessage.text = _record.info;
        }
    }
}
