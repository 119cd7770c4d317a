/*
 * Moves a treasure box button around the screen on timers. The box waits out a cooldown at
 * InitPosition, then hops between random points taken from the children of Positions, pausing at
 * each. When its live time is spent, ResetRewardDisplay puts it back; MainLogic also calls
 * ResetRewardDisplay after a treasure box reward is claimed. The inner button swings continuously
 * by the tween angle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class TreasureBoxLayer : MonoBehaviour
    {
        private Transform _objBtnBase;
        private Transform _objBtn;
        private Utils.PoorTween _tweenBtn;

        private Vector3 _initPosition;
        /// <summary>
        /// World positions are captured once in Awake; moving the marker objects later has no
        /// effect.
        /// </summary>
        private List<Vector3> _pathPositions;
        private int _targetPositionIndex;

        private TimeSpan _counterCd;
        private TimeSpan _counterStop;

        /// <summary>
        /// 0 waits at the initial position, 1 moves to a path point, and 2 pauses there.
        /// </summary>
        private int _state;

        private void Awake()
        {
            _objBtnBase = transform.Find("BtnBase");
            _objBtn = _objBtnBase.Find("Btn");
            _tweenBtn = new Utils.PoorTween(-20, 20, 1.6f, true, Utils.PoorTween.RepeatMode.PingPong);
            
            _initPosition = transform.Find("InitPosition").position;

            _pathPositions = new List<Vector3>();
            var positions = transform.Find("Positions");
            for (var i = 0; i < positions.childCount; i++)
            {
                var position = positions.GetChild(i);
                _pathPositions.Add(position.position);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            ResetRewardDisplay();
        }
        
        public void ResetRewardDisplay()
        {
            _state = 0;

            // The box comes out again after this cooldown; Start calls this method once to set up
            // the first cycle.
            _counterCd = Entities.GameItemConfig.TreasureBoxCdTimeSpan();
            _counterStop = Entities.GameItemConfig.TreasureBoxStopTimeSpan();
            _targetPositionIndex = 0;
        
            _objBtnBase.position = _initPosition;
        }

        // Update is called once per frame
        void Update()
        {
            var deltaTime = TimeSpan.FromSeconds(Time.deltaTime);
            // _counterCd runs down in every state: as the cooldown in state 0 and, after it
            // expires, as the remaining live time of the visit.
            _counterCd -= deltaTime;
            
            if (_state == 0)
            {
                if (_counterCd <= TimeSpan.Zero)
                {
                    // Switches the counter to live time and sends the box to a random point;
                    // Random.Range with ints excludes the upper bound, so any index of the list
                    // can be chosen.
                    _counterCd = Entities.GameItemConfig.TreasureBoxLiveTimeSpan();
                    _counterStop = Entities.GameItemConfig.TreasureBoxStopTimeSpan();
                    _targetPositionIndex = UnityEngine.Random.Range(0, _pathPositions.Count);
                    _state = 1;
                }
            }
            else if (_state == 1)
            {
                var position = _objBtnBase.position;
                var positionTarget = _pathPositions[_targetPositionIndex];
                if (Vector3.Distance(positionTarget, position) <= 0.01f)
                {
                    _objBtnBase.position = positionTarget;
                    _counterStop = Entities.GameItemConfig.TreasureBoxStopTimeSpan();
                    _state = 2;
                }
                else
                {
                    // Fixed step of 0.03 units per frame, not scaled by frame time.
                    _objBtnBase.position = Vector3.MoveTowards(position, positionTarget, 0.03f);
                }
            }
            else if (_state == 2)
            {
                _counterStop -= deltaTime;
                if (_counterStop <= TimeSpan.Zero)
                {
                    _counterStop = TimeSpan.Zero;

                    // Live time is checked only at the end of a pause, so an expired box finishes
                    // its current hop and pause before going back.
                    if (_counterCd <= TimeSpan.Zero)
                    {
                        ResetRewardDisplay();
                    }
                    else
                    {
                        int next;
                        // Picks a point other than the current one; this loop needs at least two
                        // path positions to end.
                        do
                        {
                            next = UnityEngine.Random.Range(0, _pathPositions.Count);
                        } while (next == _targetPositionIndex);
                        _targetPositionIndex = next;
                        _state = 1;
                    }
                }
            }

            _tweenBtn.Update();
            // The tween value is used directly as the inner button's z rotation in degrees.
            _objBtn.eulerAngles = new Vector3(0, 0, _tweenBtn.GetCurrentValue());
        }
    }
}
