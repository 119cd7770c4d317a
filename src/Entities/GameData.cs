/*
 * Stores player progress (level, picture list, current page, a guide-popup flag) as one shared
 * instance kept as JSON in PlayerPrefs under a single key. Get loads it on first use, or starts a
 * fresh instance when nothing is stored. Save writes the whole object back, so callers change
 * fields on the shared instance and then call Save.
 */
using System.Collections.Generic;
using Api.Entities;
using Newtonsoft.Json;
using UnityEngine;

namespace Entities
{
    public class GameData
    {
        private static readonly object SingletonLocker = new object();
        private static GameData _gameData;

        private const string SaveName = "game-data";

        /// <summary>
        /// 单例
        /// </summary>
        /// <returns></returns>
        public static GameData Get()
        {
            if (_gameData == null)
            {
                lock (SingletonLocker)
                {
                    // Checked again inside the lock so that two threads that both passed the outer
                    // check still create only one instance.
                    if (_gameData == null)
                    {
                        var dataJson = PlayerPrefs.GetString(SaveName);
                        // A missing or whitespace-only stored string starts from the field
                        // defaults: level 1 and an empty picture list.
                        if (dataJson == null || dataJson.Trim().Equals(""))
                        {
                            _gameData = new GameData();
                        }
                        else
                        {
                            _gameData = JsonConvert.DeserializeObject<GameData>(dataJson);
                        }
                    }
                }
            }

            return _gameData;
        }

        public void Save()
        {
            var dataJson = JsonConvert.SerializeObject(this);
            PlayerPrefs.SetString(SaveName, dataJson);
        }

        public int level = 1;
        public List<PictureInfo> pictureInfos = new List<PictureInfo>();
        public int currentPageNum;

        // 教程弹窗
        public bool displayGuideDailyDividendDone;
    }
}
