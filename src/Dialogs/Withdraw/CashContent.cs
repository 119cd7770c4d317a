/*
 * Builds one list of CashChild objects for a set of withdraw configs and tracks which one is
 * selected. DialogWithdraw calls SetupData with a mode and configs, then OnContentSelected when
 * its tab changes, and CashChild calls OnChildSelected on a click. When the selection or tab state
 * changes and this list's tab is selected, the chosen config, or null, goes to
 * DialogWithdraw.OnWithdrawConfigChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using GARTALIO.Entities;

namespace Dialogs.Withdraw
{
    public class CashContent : MonoBehaviour
    {
        public GameObject prefabCashChild;

        private DialogWithdraw _dialog;
        /// <summary>
        /// Mode 1 treats configs with no residue as unavailable; any other mode enables every
        /// config.
        /// </summary>
        private int _mode;
        private List<XSWithdrawConfig> _configs;
        private int _currentSelectedChildPosition = -1;
        private bool _tabSelected;

        public void SetupData(DialogWithdraw dialog, bool refresh, int mode, List<XSWithdrawConfig> configs)
        {
            _dialog = dialog;
            _mode = mode;
            _configs = configs;

            MakeupChildObjects(refresh);
        }

        private void MakeupChildObjects(bool refresh)
        {
            Transform trChildren = transform;
            // Prefab copies are only added, never destroyed. For example, 5 existing children and
            // 3 configs add none, and the loop below deactivates the last two.
            int addCount = _configs.Count - trChildren.childCount;
            if (addCount > 0)
            {
                for (int i = 0; i < addCount; i++)
                {
                    Instantiate(prefabCashChild, trChildren);
                }
            }

            // A refresh keeps the earlier selection, while a fresh setup starts at the first
            // option.
            if (!refresh)
            {
                _currentSelectedChildPosition = 0;
            }

            // In mode 1, a selected option with no residue moves to the first option that has
            // some, or to -1 if none do; for example, residues 0, 3, 2 select position 1.
            if (_mode == 1 && _currentSelectedChildPosition >= 0 && _currentSelectedChildPosition < _configs.Count && _configs[_currentSelectedChildPosition].residue <= 0)
            {
                _currentSelectedChildPosition = -1;
                for (int i = 0; i < _configs.Count; i++)
                {
                    if (_configs[i].residue > 0)
                    {
                        _currentSelectedChildPosition = i;
                        break;
                    }
                }
            }
            
            for (int i = 0; i < trChildren.childCount; i++)
            {
                Transform trChild = trChildren.GetChild(i);

                if (i < _configs.Count)
                {
                    trChild.gameObject.SetActive(true);
                    CashChild cashChild = trChild.GetComponent<CashChild>();
                    XSWithdrawConfig config = _configs[i];
                    bool configEnabled = true;
                    if (_mode == 1)
                    {
                        configEnabled = config.residue > 0;
                    }

                    cashChild.SetupData(this, i, config, configEnabled);
                }
                else
                {
                    trChild.gameObject.SetActive(false);
                }
            }

            UpdateChildrenSelectedDisplay();
        }

        private void UpdateChildrenSelectedDisplay()
        {
            Transform trChildren = transform;
            for (int i = 0; i < trChildren.childCount; i++)
            {
                Transform trChild = trChildren.GetChild(i);
                if (trChild.gameObject.activeSelf)
                {
                    trChild.GetComponent<CashChild>().SetTabSelected(_currentSelectedChildPosition == i);
                }
            }
        }

        public void OnChildSelected(int childPosition)
        {
            if (_currentSelectedChildPosition == childPosition)
            {
                return;
            }

            _currentSelectedChildPosition = childPosition;

            UpdateChildrenSelectedDisplay();

            NotifyDialogWithdrawConfigChanged();
        }

        public void OnContentSelected(bool tabSelected)
        {
            _tabSelected = tabSelected;
            NotifyDialogWithdrawConfigChanged();
        }

        public void NotifyDialogWithdrawConfigChanged()
        {
            // Only the list whose tab is selected reports, so the hidden list cannot override the
            // visible selection. An out-of-range position, such as -1, reports null.
            if (_tabSelected)
            {
                XSWithdrawConfig config = null;
                if (_currentSelectedChildPosition >= 0 && _currentSelectedChildPosition < _configs.Count)
                {
                    config = _configs[_currentSelectedChildPosition];
                }
                _dialog.OnWithdrawConfigChanged(config);
            }
        }
    }
}
