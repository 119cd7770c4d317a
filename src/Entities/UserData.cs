/*
 * Keeps process-wide user data as a lazily created singleton, saved as JSON in PlayerPrefs under
 * one key.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using GARTALIO;

namespace Entities
{
    public class UserData
    {
        private const string SaveName = "user-data";
        private static readonly object SingletonLocker = new object();
        private static UserData _userData;

        public int amount;

        /// <summary>
        /// The first call loads the saved JSON, or starts empty when nothing or only whitespace is
        /// stored. It then overwrites amount with BusiApi's beans amount and saves at once. Later
        /// calls return the same instance without touching PlayerPrefs.
        /// </summary>
        public static UserData Get()
        {
            if (_userData == null)
            {
                lock (SingletonLocker)
                {
                    if (_userData == null)
                    {
                        string jsonUserData = PlayerPrefs.GetString(SaveName, null);
                        if (jsonUserData == null || jsonUserData.Trim().Equals(""))
                        {
                            _userData = new UserData();
                        }
                        else
                        {
                            _userData = JsonConvert.DeserializeObject <UserData>(jsonUserData);
                        }

                        _userData.amount = GartaLioClient.BusiApi.GetBeansAmount();
                        _userData.Save();
                    }
                }
            }

            return _userData;
        }

        /// <summary>
        /// Writes every public field as JSON; callers that change amount need to call this for the
        /// change to persist.
        /// </summary>
        public void Save()
        {
            string jsonUserData = JsonConvert.SerializeObject(this);
            PlayerPrefs.SetString(SaveName, jsonUserData);
        }
    }
}
