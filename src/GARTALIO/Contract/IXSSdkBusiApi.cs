using System;
using GARTALIO.Entities;


namespace GARTALIO.Contract
{
    /// <summary>
    /// Game-side contract for red packets, withdrawals and WeChat binding. GetRedPacketReward,
    /// Withdraw, GetWithdrawRecords and WxBind return void, so a caller gets no outcome from the
    /// call itself. Cooldowns come back as TimeSpan and the bonus amount as a string, not a number.
    /// GetRedPacketRewardConfig takes an int source id, the same type as the XSRedPacketSourceIds
    /// constants.
    /// </summary>
    public interface IXSSdkBusiApi
    {
        /// <summary>
        /// 获取金币数量
        /// </summary>
        /// <returns></returns>
        int GetBeansAmount();

        /// <summary>
        /// 获取红包配置
        /// </summary>
        /// <param name="sourceId"></param>
        /// <returns></returns>
        XSRedPacketRewardConfig GetRedPacketRewardConfig(int sourceId);

        /// <summary>
        /// 拉取红包奖励配置
        /// </summary>
        /// <param name="configId"></param>
        void GetRedPacketReward(string configId, bool playVideo);

        /// <summary>
        /// 领取红包奖励
        /// </summary>
        void OnRedPacketClosed(string configId);

        /// <summary>
        /// 48小时红包接口需要调用的
        /// </summary>
        /// <param name="configId"></param>
        void OnRedPacketOpen(string configId);

        /// <summary>
        /// 获取浮空奖励冷却时间
        /// </summary>
        /// <returns></returns>
        TimeSpan GetAirFloatRewardCd();

        /// <summary>
        /// 获取空投奖励冷却时间
        /// </summary>
        /// <returns></returns>
        TimeSpan GetAirdropRewardCd();

        /// <summary>
        /// 获取cd红包冷却收入
        /// </summary>
        /// <returns></returns>
        TimeSpan GetCdRewardCd();

        /// <summary>
        /// 获取提现配置
        /// </summary>
        /// <returns></returns>
        XSWithdrawInfo GetWithdrawInfo();

        /// <summary>
        /// 显示提现红点
        /// </summary>
        /// <returns></returns>
        bool IsWithdrawRedotShow();

        /// <summary>
        /// 提现
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        void Withdraw(int id);

        /// <summary>
        /// 获取提现记录
        /// </summary>
        void GetWithdrawRecords();

        /// <summary>
        /// 微信绑定情况
        /// </summary>
        /// <returns></returns>
        bool IsWxBind();

        /// <summary>
        /// 绑定微信
        /// </summary>
        /// <returns></returns>
        void WxBind();

        /// <summary>
        /// 是否展示日常奖励
        /// </summary>
        /// <returns></returns>
        bool IsBonusShow();

        /// <summary>
        /// 获取日常奖励钱数
        /// </summary>
        /// <returns></returns>
        string GetBonusAmount();

        /// <summary>
        /// 上报关卡进度
        /// </summary>
        /// <param name="level"></param>
        void ReportLevel(int level);

    }

}
