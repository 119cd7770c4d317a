namespace GARTALIO.Entities
{
    /// <summary>
    /// Closing-dialog sources 1101 and 1102 sit apart from the red-packet source ids 1 to 6, so the
    /// two sets do not overlap.
    /// </summary>
    public static class XSSource
    {
        //关闭弹窗的提现
        public const int CloseDialogWithdraw = 1101;
        //关闭弹窗的提现记录
        public const int CloseDialogWithdrawRecords = 1102;
    }
    
    /// <summary>
    /// 本地页面
    /// </summary>
    public static class XSLocalPage
    {
        /// <summary>
        /// Fully qualified Android activity name for StartLocalPage; it must match the native class
        /// exactly.
        /// </summary>
        public const string DailyBonus = "com.dorbero.android.sdk.DailyBonusActivity";
    }


    /// <summary>
    /// 红包来源
    /// </summary>
    public static class XSRedPacketSourceIds
    {
        //浮空奖励
        public const int Float = 1;
        //关卡
        public const int Level = 2;
        //拼图
        public const int Pintu = 3;
        //空投
        public const int Airdrop = 4;
        //cd
        public const int Cd = 5;
        //惊喜
        public const int Lucky = 6;
        
    }

    /// <summary>
    /// BeansChanged is "beans_add_sync", not its member name, so match on these constants rather
    /// than on guessed strings.
    /// </summary>
    public static class XSAction
    {
        /// <summary>
        /// 视频播放
        /// </summary>
        public const string AdPlay = "ad_play";
        /// <summary>
        /// 视频播放失败
        /// </summary>
        public const string AdError = "ad_error";
        /// <summary>
        /// 视频广告播放结束
        /// </summary>
        public const string AdOver = "ad_over";
        /// <summary>
        /// cd时间刷新事件
        /// </summary>
        public const string AdCd = "ad_cd";
        /// <summary>
        /// 金币变化
        /// </summary>
        public const string BeansChanged = "beans_add_sync";
        /// <summary>
        /// 红包领取成功
        /// </summary>
        public const string RedpacketGot = "redpacket_got";
        /// <summary>
        /// 提现
        /// </summary>
        public const string Withdraw = "withdraw";
        /// <summary>
        /// 提现记录
        /// </summary>
        public const string WithdrawRecords = "withdraw_record";
        /// <summary>
        /// 绑定微信
        /// </summary>
        public const string WxBind = "wxbind";
        /// <summary>
        /// 显示toast
        /// </summary>
        public const string Toast = "toast";
        /// <summary>
        /// 提现红点事件
        /// </summary>
        public const string WithdrawRedot = "withdraw_redot";
    }
}
