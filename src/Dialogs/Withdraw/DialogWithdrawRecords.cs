/*
 * Lists withdraw records in a scroll view. ShowDialog activates the dialog and stores the records,
 * then MakeupChildObjects fills one RecordChild row per record and sizes the content to fit.
 * Closing hides the dialog and reports the close to AdApi with the CloseDialogWithdrawRecords
 * source.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Widgets;
using GARTALIO;
using GARTALIO.Entities;

namespace Dialogs.Withdraw
{
    public class DialogWithdrawRecords : MonoBehaviour
    {
        public GameObject prefabRecordChild;

        private Transform _objContent;
        private List<XSWithdrawRecord> _records;

        private void Awake()
        {
            _objContent = transform.Find("List/Viewport/Content");
        }

        private void MakeupChildObjects()
        {
            // Rows are reused, new ones are added when there are fewer rows than records, and
            // surplus rows are destroyed.
            int addCount = _records.Count - _objContent.childCount;
            if (addCount > 0)
            {
                for (int i = 0; i < addCount; i++)
                {
                    Instantiate(prefabRecordChild, _objContent);
                }
            }

            float contentHeight = 0;
            for (int i = 0; i < _objContent.childCount; i++)
            {
                Transform trChild = _objContent.GetChild(i);
                if (i < _records.Count)
                {
                    trChild.GetComponent<RecordChild>().SetupData(_records[i]);
                    RectTransform rtChild = trChild.GetComponent<RectTransform>();
                    // Content height is the plain sum of row heights; for example, three rows 80
                    // high give 240.
                    contentHeight += rtChild.rect.height;
                }
                else
                {
                    // Destroy takes effect after the current frame, so childCount stays fixed
                    // while this loop runs.
                    Destroy(trChild.gameObject);
                }
            }

            RectTransform rtContent = _objContent.GetComponent<RectTransform>();
            rtContent.sizeDelta = new Vector2(rtContent.sizeDelta.x, contentHeight);
        }

        public void ShowDialog(List<XSWithdrawRecord> records)
        {
            gameObject.SetActive(true);

            _records = records;
            MakeupChildObjects();
        }

        public void HideDialog()
        {
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            HideDialog();
            SoundManager.Get().PlaySfxButton();
            GartaLioClient.AdApi.OnGameWindowClose(XSSource.CloseDialogWithdrawRecords);
        }
    }
}
