/*
 * Supplies the treasure box timings. The cooldown is fetched from GartaLioClient.BusiApi on every
 * call, while the live time and stop time are fixed at 20 and 2 seconds.
 */
using System;
using GARTALIO;

namespace Entities
{
    public static class GameItemConfig
    {
        /// <summary>
        /// 宝箱冷却时间
        /// </summary>
        public static TimeSpan TreasureBoxCdTimeSpan()
        {
            // 按照后台配置时间冷却下一个气球宝箱冷却时间
            return GartaLioClient.BusiApi.GetAirdropRewardCd();
        }

        /// <summary>
        /// 宝箱存活时间
        /// </summary>
        public static TimeSpan TreasureBoxLiveTimeSpan()
        {
            return TimeSpan.FromSeconds(20);
        }

        /// <summary>
        /// 宝箱停止前进时长
        /// </summary>
        public static TimeSpan TreasureBoxStopTimeSpan()
        {
            return TimeSpan.FromSeconds(2);
        }
    }
}
