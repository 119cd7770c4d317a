using System.Collections.Generic;

namespace GARTALIO.Contract
{
    /// <summary>
    /// OnEvent sends either an event id alone or an id with string key/value data. OnGameLoadOver
    /// is to be called by Unity once a level has loaded.
    /// </summary>
    public interface IXSSdkCoreApi
    {
        #region EVENT

        /// <summary>
        /// 上报事件
        /// </summary>
        /// <param name="eventId">事件ID</param>
        void OnEvent(string eventId);

        /// <summary>
        /// 上报事件
        /// </summary>
        /// <param name="eventId">事件ID</param>
        /// <param name="eventData">{"game_id": "sudoku","detail": "game users enjoy."}</param>
        void OnEvent(string eventId, Dictionary<string, string> eventData);

        #endregion

        #region LOCAL_PAGE

        /// <summary>
        /// 打开原生页面
        /// </summary>
        /// <param name="pageName"></param>
        void StartLocalPage(string pageName);
        #endregion

        #region OTHER

        /// <summary>
        /// SDK游戏关卡加载完毕
        /// Unity主动调用
        /// </summary>
        void OnGameLoadOver();

        #endregion
    }
}
