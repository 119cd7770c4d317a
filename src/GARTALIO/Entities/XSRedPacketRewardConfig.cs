/*
 * Red packet offer identified by configId and tagged with its source. MockRandom lets the mock SDK
 * make one with a fresh GUID as its id, or none at random.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GARTALIO.Entities
{
    public class XSRedPacketRewardConfig
    {
        public string configId;

        public int sourceId;


        public static XSRedPacketRewardConfig MockRandom(int sourceId, float probability = 1)
        {
            // Unity's float Range includes both ends, so probability 1 always passes, 0.5 passes
            // about half the time and 0.1 about one time in ten.
            if (UnityEngine.Random.Range(0f, 1) <= probability)
            {
                return new XSRedPacketRewardConfig
                {
                    sourceId = sourceId,
                    configId = Guid.NewGuid().ToString(),
                };
            }
            return null;
        }
    }
}
