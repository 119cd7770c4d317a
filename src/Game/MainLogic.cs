/*
 * Runs the main game screen. Awake finds the HUD, the jigsaw panel and the dialogs under the
 * GameCanvas and DialogContainer objects and gives each a back-reference; Start opens the first
 * level and reads the initial reward state from GartaLioClient.BusiApi. Levels come first from the
 * built-in texInnerPatterns and then from a reserve of online picture infos and downloaded
 * textures. CheckAndGoNextLevel and CheckPatternLocalData top up that reserve together and share
 * the _waitingForNextLevel and _apiCalling flags. Update ticks the countdown and float reward
 * timers, and reward dialogs and claim results go through CheckAndShowMoneyRewardDialog and
 * HandleRedpacketGotResultData.
 */
using System;
using System.Collections.Generic;
using Dialogs.GameDataNetworkError;
using Dialogs.MoneyReceived;
using Dialogs.MoneyReward;
using Dialogs.Withdraw;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using GARTALIO;
using GARTALIO.Entities;

namespace Game
{
    public class MainLogic : MonoBehaviour
    {
        /// <summary>
        /// Another page of picture infos is fetched whenever fewer than this many are stored.
        /// </summary>
        private const int ReservePictureInfoCount = 50;
        /// <summary>
        /// Textures are downloaded one per pass until this many online textures are held.
        /// </summary>
        private const int ReserveTexturePatternOnlineCount = 5;

        
        public GameObject prefabMoneyReceivedEffect;
        
        public List<Texture2D> texInnerPatterns;
        
        public RectTransform objGameCanvas;
        
        private JigsawGamePanel _jigsawGamePanel;
        
        /// <summary>
        /// Kept index-aligned with gameData.pictureInfos: entry i is the texture downloaded for
        /// pictureInfos[i], and both lists drop their first entry together when an online level is
        /// finished.
        /// </summary>
        private readonly List<Texture2D> _texPatternOnlines = new List<Texture2D>();
        
        private Transform _objBtnGoToLevel;
        
        private Text _textAmount;
        private Transform _objAmountMoneyIcon;
        private Transform _objWithdrawDot;
        
        private Text _textCdRewardCounter;
        
        private Transform _objBtnDailyDividend;
        private Text _textDailyDividendAmount;
        private Transform _objGuideDailyDividend;

        private TreasureBoxLayer _treasureBoxLayer;
        private List<FloatReward> _floatRewards;

        private Transform _objMoneyReceivedEffectLayer;
        
        private Transform _objLoadingGameData;
        
        private Transform _objDialogContainer;

        public DialogGameDataNetworkError dialogGameDataNetworkError;
        
        public DialogMoneyReward dialogMoneyReward;
        public DialogMoneyReceived dialogMoneyReceived; 
        public DialogWithdraw dialogWithdraw;
        
        private Api.Entities.PictureInfo _currentPictureInfo;
        
        /// <summary>
        /// True from the moment a level is needed until one is started; while it is set, fetch
        /// failures can raise the error dialog and the loading overlay can show.
        /// </summary>
        private bool _waitingForNextLevel;
        /// <summary>
        /// Guard that keeps only one CheckPatternLocalData pass running at a time.
        /// </summary>
        private bool _apiCalling;
        /// <summary>
        /// Counts consecutive failed downloads of the texture at the head of the reserve; reaching
        /// 5 drops that picture.
        /// </summary>
        private int _texPatternOnlineDownloadRetryCount;
        
        private TimeSpan _cdRewardCounter;
        private XSRedPacketRewardConfig _cdRewardConfig;
        
        private TimeSpan _floatRewardCounter;
        /// <summary>
        /// Float reward configs that have been offered and not yet claimed; a claim is matched to
        /// one of them by configId.
        /// </summary>
        private List<XSRedPacketRewardConfig> _floatRewardConfigs;
        private XSRedPacketRewardConfig _airdropRewardConfig;
        
        private void Awake()
        {
            // This overwrites any value assigned to objGameCanvas in the inspector; the scene must
            // contain objects named GameCanvas and DialogContainer.
            objGameCanvas = GameObject.Find("GameCanvas").GetComponent<RectTransform>();
            _jigsawGamePanel = objGameCanvas.Find("JigsawGamePanel").GetComponent<JigsawGamePanel>();
            _jigsawGamePanel.mainLogic = this;

            _objBtnGoToLevel = objGameCanvas.Find("BtnGoToLevel");
            _objBtnGoToLevel.gameObject.SetActive(false);

            _textAmount = objGameCanvas.Find("WithdrawBar/Text").GetComponent<Text>();
            _objAmountMoneyIcon = objGameCanvas.Find("WithdrawBar/MoneyIcon");
            _objWithdrawDot = objGameCanvas.Find("WithdrawBar/Btn/Dot");
            
            _textCdRewardCounter = objGameCanvas.Find("BtnCdReward/Btn/Counter").GetComponent<Text>();
            
            _objBtnDailyDividend = objGameCanvas.Find("BtnDailyDividend");
            _textDailyDividendAmount = _objBtnDailyDividend.Find("Btn/Amount").GetComponent<Text>();
            _objGuideDailyDividend = _objBtnDailyDividend.Find("Guide");

            _treasureBoxLayer = objGameCanvas.Find("TreasureBoxLayer").GetComponent<TreasureBoxLayer>();

            _floatRewards = new List<FloatReward>();
            var objFloatRewardLayer = objGameCanvas.Find("FloatRewardLayer");
            // Every child of FloatRewardLayer must carry a FloatReward; together they form a fixed
            // pool that Update fills and HandleRedpacketGotResultData empties.
            for (var i = 0; i < objFloatRewardLayer.childCount; i++)
            {
                var floatReward = objFloatRewardLayer.GetChild(i).GetComponent<FloatReward>();
                floatReward.mainLogic = this;
                _floatRewards.Add(floatReward);
            }
            
            _objMoneyReceivedEffectLayer = objGameCanvas.Find("MoneyReceivedEffectLayer");
            
            _objLoadingGameData = objGameCanvas.Find("LoadingGameData");
            _objLoadingGameData.gameObject.SetActive(false);
            
            _objDialogContainer = GameObject.Find("DialogContainer").transform;
            
            dialogGameDataNetworkError = _objDialogContainer.Find("DialogGameDataNetworkError").GetComponent<DialogGameDataNetworkError>();
            dialogGameDataNetworkError.mainLogic = this;
            
            dialogMoneyReward = _objDialogContainer.Find("DialogMoneyReward").GetComponent<DialogMoneyReward>();
            dialogMoneyReward.mainLogic = this;
            
            dialogMoneyReceived = _objDialogContainer.Find("DialogMoneyReceived").GetComponent<DialogMoneyReceived>();
            dialogMoneyReceived.mainLogic = this;
            
            dialogWithdraw = _objDialogContainer.Find("DialogWithdraw").GetComponent<DialogWithdraw>();
            dialogWithdraw.mainLogic = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            var gameData = Entities.GameData.Get();

            // The flag is set before the call so the first level starts at once if a built-in or
            // cached texture is available; otherwise the loading overlay shows while data is
            // fetched.
            _waitingForNextLevel = true;
            CheckAndGoNextLevel();

            _objWithdrawDot.gameObject.SetActive(GartaLioClient.BusiApi.IsWithdrawRedotShow());
            
            _cdRewardCounter = GartaLioClient.BusiApi.GetCdRewardCd();

            _objBtnDailyDividend.gameObject.SetActive(GartaLioClient.BusiApi.IsBonusShow());
            _textDailyDividendAmount.text = GartaLioClient.BusiApi.GetBonusAmount();
            // The daily dividend guide is offered only from level 2 on, and only until the button
            // has been clicked while the guide is showing.
            _objGuideDailyDividend.gameObject.SetActive(gameData.level > 1 && !gameData.displayGuideDailyDividendDone);

            _floatRewardCounter = GartaLioClient.BusiApi.GetAirFloatRewardCd();
            _floatRewardConfigs = new List<XSRedPacketRewardConfig>();
            // All float reward pool entries start hidden with no config.
            foreach (var floatReward in _floatRewards)
            {
                floatReward.config = null;
                floatReward.gameObject.SetActive(false);
            }

            GartaLioClient.CoreApi.OnGameLoadOver();
        }

        // Update is called once per frame
        void Update()
        {
            var deltaTime = TimeSpan.FromSeconds(Time.deltaTime);

            _textAmount.text = Entities.UserData.Get().amount.ToString();

            // The counter keeps going below zero; UpdateCdRewardDisplay treats any value at or
            // below zero as ready.
            _cdRewardCounter -= deltaTime;
            UpdateCdRewardDisplay();

            // The float timer runs only while fewer than three float rewards are pending, so a
            // full set pauses new offers.
            if (_floatRewardConfigs.Count < 3)
            {
                _floatRewardCounter -= deltaTime;
                if (_floatRewardCounter <= TimeSpan.Zero)
                {
                    _floatRewardCounter = GartaLioClient.BusiApi.GetAirFloatRewardCd();

                    // A null config uses up this interval without adding anything.
                    var redPacketRewardConfig = GartaLioClient.BusiApi.GetRedPacketRewardConfig(XSRedPacketSourceIds.Float);
                    if (redPacketRewardConfig != null)
                    {
                        _floatRewardConfigs.Add(redPacketRewardConfig);
                        // The new config goes to the first inactive pool entry.
                        foreach (var floatReward in _floatRewards)
                        {
                            if (!floatReward.gameObject.activeSelf)
                            {
                                floatReward.config = redPacketRewardConfig;
                                floatReward.gameObject.SetActive(true);
                                break;
                            }
                        }
                    }
                }
            }

            // The loading overlay shows only while the player is waiting for a level and a data
            // pass is running; SetActive is called only when the value changes.
            var active = _apiCalling && _waitingForNextLevel;
            if (_objLoadingGameData.gameObject.activeSelf != active)
            {
                _objLoadingGameData.gameObject.SetActive(active);
            }
        }

        // 展示提现开启红点
        public void ShowWithdrawDot()
        {
            _objWithdrawDot.gameObject.SetActive(true);
        }

        // 播放饼干到账相关的动画
        public void PlayMoneyReceivedEffects(int amount, Transform objMoneyIconFrom)
        {
            // One flying icon per 10 of amount, with at least one. Delays start at count × 0.1 s
            // and step down, so an amount of 35 gives 3 icons with delays 0.3, 0.2 and 0.1 s.
            var effectCount = amount / 10;
            if (effectCount <= 0) effectCount = 1;
            
            var delay = effectCount * 0.1f;
            for (var i = 0; i < effectCount; i++)
            {
                MoneyReceivedEffect.Create(
                    prefabMoneyReceivedEffect,
                    _objMoneyReceivedEffectLayer,
                    objMoneyIconFrom,
                    _objAmountMoneyIcon, 
                    delay);
                delay -= 0.1f;
            }

            Widgets.SoundManager.Get().PlaySfxSpend();
        }

        private void UpdateCdRewardDisplay()
        {
            if (_cdRewardCounter <= TimeSpan.Zero)
            {
                _textCdRewardCounter.text = "可领取";
            }
            else
            {
                // Custom TimeSpan formats need the colon escaped; mm is the minutes component, so
                // 90 seconds shows as 01:30.
                _textCdRewardCounter.text = _cdRewardCounter.ToString("mm\\:ss");
            }
        }
        
        /// <summary>
        /// 当一个拼图块放入到正确的槽中时
        /// </summary>
        /// <param name="correctPieceCount">放入的正确拼图块数量</param>
        public void OnJigsawPieceInCorrectSlot(int correctPieceCount)
        {
            // Compared with ==, so the reward is offered once, when the third correct piece
            // arrives, and not again for later pieces.
            if (correctPieceCount == 3)
            {
                CheckAndShowMoneyRewardDialog(XSRedPacketSourceIds.Pintu);
            }
        }
        
        /// <summary>
        /// 当完成了一轮拼图时
        /// </summary>
        public void OnJigsawPatternFinished()
        {
            var gameData = Entities.GameData.Get();
            // Levels above the built-in count used the head of the online reserve, so that entry
            // is dropped from both lists to keep them aligned. With 10 built-in patterns,
            // finishing level 11 removes the first picture info and texture, and level 12 then
            // uses the next pair.
            if (gameData.level > texInnerPatterns.Count)
            {
                gameData.pictureInfos.RemoveAt(0);
                _texPatternOnlines.RemoveAt(0);
            }
            gameData.level++;
            gameData.Save();
            
            // level has already been incremented, so this reports the number of the level just
            // finished.
            GartaLioClient.BusiApi.ReportLevel(gameData.level - 1);

            // While _waitingForNextLevel is false, as it is once a level has started, this call
            // only tops up the reserve; the next level starts after OnBtnGoToLevelClick sets the
            // flag.
            CheckAndGoNextLevel();
        }

        /// <summary>
        /// 当拼图完成特效播放完可以开始下一个拼图时
        /// </summary>
        public void OnJigsawPatternFinishEffectsPlayed()
        {
            _objBtnGoToLevel.gameObject.SetActive(true);

            // After a level's finish effects, the guide is shown as long as it has never been
            // dismissed.
            if (!_objGuideDailyDividend.gameObject.activeSelf && !Entities.GameData.Get().displayGuideDailyDividendDone)
            {
                _objGuideDailyDividend.gameObject.SetActive(true);
            }
            
            CheckAndGoNextLevel();
            
            CheckAndShowMoneyRewardDialog(XSRedPacketSourceIds.Level);
        }
        
        /// <summary>
        /// 拼图完成，检查是否能进到下一个拼图界面，如果可以则跳转过去
        /// </summary>
        public void CheckAndGoNextLevel()
        {
            // Levels 1 to texInnerPatterns.Count use built-in textures indexed level - 1. Later
            // levels use the head of the online reserve, and only when both a picture info and its
            // texture are present.
            if (_waitingForNextLevel)
            {
                Texture2D texPattern = null;

                var gameData = Entities.GameData.Get();
                if (gameData.level <= texInnerPatterns.Count)
                {
                    texPattern = texInnerPatterns[gameData.level - 1];
                    // Built-in levels get a placeholder picture info with id -1 and no pic.
                    _currentPictureInfo = new Api.Entities.PictureInfo()
                    {
                        id = -1,
                        keyword = "本地预载图片",
                        labels = "本地预载图片",
                        pic = null,
                    };
                }
                if (texPattern == null && gameData.pictureInfos.Count > 0 && _texPatternOnlines.Count > 0)
                {
                    texPattern = _texPatternOnlines[0];
                    _currentPictureInfo = gameData.pictureInfos[0];
                }
                    
                // If no texture is ready, the flag stays set and the level starts on a later call,
                // made when a CheckPatternLocalData pass finishes.
                if (texPattern != null)
                {
                    _jigsawGamePanel.StartNewLevel(gameData.level, texPattern);
                    _waitingForNextLevel = false;
                }
            }

            // Runs on every call, whether or not a level was started, to keep the reserve filled.
            CheckPatternLocalData();
        }
        
        /// <summary>
        /// 检查本轮拼图的相关数据数量是否充足
        /// </summary>
        private async void CheckPatternLocalData()
        {
            // Callers do not await this method; the guard makes an overlapping call return at
            // once.
            if (_apiCalling)
            {
                return;
            }
            
            // Each pass fetches at most one page of picture infos and one texture; passes repeat
            // through CheckAndGoNextLevel while more is needed.
            _apiCalling = true;

            var gameData = Entities.GameData.Get();
            if (gameData.pictureInfos.Count < ReservePictureInfoCount)
            {
                try
                {
                    // Pages are requested in order, and currentPageNum advances only after a
                    // successful fetch, so a failed page is asked for again.
                    var responsePictureInfos = await Api.ApiClient.GetPictureInfos(gameData.currentPageNum + 1);
                    gameData.pictureInfos.AddRange(responsePictureInfos);
                    gameData.currentPageNum++;
                    gameData.Save();
                }
                catch (Exception e)
                {
                    // The error dialog interrupts the player only when they are blocked. Otherwise
                    // the failure is ignored and the texture step still runs under the guard.
                    if (_waitingForNextLevel)
                    {
                        _apiCalling = false;
                        dialogGameDataNetworkError.ShowDialog(e.Message, "重试");
                        return;
                    }
                }
            }

            if (_texPatternOnlines.Count < ReserveTexturePatternOnlineCount)
            {
                // Downloads the picture whose index equals the number of textures held, which
                // keeps the two lists aligned; an index past the end of pictureInfos throws inside
                // the try and is handled as a failed download.
                var position = _texPatternOnlines.Count;
                try
                {
                    var texPatternOnline = await TextureHelper.Download(gameData.pictureInfos[position].pic);
                    _texPatternOnlineDownloadRetryCount = 0;
                    _texPatternOnlines.Add(texPatternOnline);
                }
                catch (Exception)
                {
                    _apiCalling = false;
                    
                    // Only a failure on the head texture blocks the player; a failed download of a
                    // later texture is not reported and falls through to the end of the pass.
                    if (_waitingForNextLevel && position == 0)
                    {
                        _texPatternOnlineDownloadRetryCount++;
                        if (_texPatternOnlineDownloadRetryCount >= 5)
                        {
                            // After five straight failures the head picture info is removed, so
                            // the next retry tries the following picture.
                            _texPatternOnlineDownloadRetryCount = 0;
                            gameData.pictureInfos.RemoveAt(position);
                            gameData.Save();
                        }

                        dialogGameDataNetworkError.ShowDialog("图片加载失败，请重试", "重试");
                        return;
                    }
                }
            }
            
            _apiCalling = false;

            // Starts another pass while the player is still waiting or fewer than five textures
            // are held.
            if (_waitingForNextLevel || _texPatternOnlines.Count < ReserveTexturePatternOnlineCount)
            {
                CheckAndGoNextLevel();
            }
        }
        
        private void CheckAndShowMoneyRewardDialog(int sourceId)
        {
            var config = GartaLioClient.BusiApi.GetRedPacketRewardConfig(sourceId);
            // A null config means no reward from this source, and no dialog is shown.
            if (config != null)
            {
                // The config is remembered for the countdown and treasure box sources, so a
                // successful claim can reset the matching display.
                if (sourceId == XSRedPacketSourceIds.Cd)
                {
                    _cdRewardConfig = config;
                }
                else if (sourceId == XSRedPacketSourceIds.Airdrop)
                {
                    _airdropRewardConfig = config;
                }
                dialogMoneyReward.ShowDialog(config);
            }
        }

        public void HandleRedpacketGotResultData(XSRedpacketGotResultData data)
        {
            // A code of 0 means the claim succeeded; any other code shows data.msg as a toast.
            if (data.code == 0)
            {
                dialogMoneyReward.HideDialog(false);
                dialogMoneyReceived.ShowDialog(data.reward);
                
                Widgets.SoundManager.Get().PlaySfxSpend();
                
                // The claimed configId is checked against each remembered source, so only the
                // reward actually claimed resets its display.
                if (_cdRewardConfig != null && _cdRewardConfig.configId.Equals(data.configId))
                {
                    _cdRewardConfig = null;
                    _cdRewardCounter = GartaLioClient.BusiApi.GetCdRewardCd();
                    UpdateCdRewardDisplay();
                }
                
                if (_airdropRewardConfig != null && _airdropRewardConfig.configId.Equals(data.configId))
                {
                    _airdropRewardConfig = null;
                    _treasureBoxLayer.ResetRewardDisplay();
                }

                foreach (var floatRewardConfig in _floatRewardConfigs)
                {
                    if (floatRewardConfig.configId.Equals(data.configId))
                    {
                        // The loop breaks right after Remove, because continuing to enumerate a
                        // list changed during foreach would throw.
                        _floatRewardConfigs.Remove(floatRewardConfig);

                        // The pool entry showing this config is hidden and freed for a later
                        // offer.
                        foreach (var floatReward in _floatRewards)
                        {
                            if (floatReward.gameObject.activeSelf && floatReward.config != null && floatReward.config.configId.Equals(floatRewardConfig.configId))
                            {
                                floatReward.gameObject.SetActive(false);
                                floatReward.config = null;
                                break;
                            }
                        }
                        
                        break;
                    }
                }
            }
            else
            {
                Widgets.ToastManager.Get().ShowText(data.msg);
            }
        }
        
        public void OnBtnGoToLevelClick()
        {
            Widgets.SoundManager.Get().PlaySfxButton();

            _objBtnGoToLevel.gameObject.SetActive(false);

            // Setting the flag lets CheckAndGoNextLevel start the next level now, or as soon as
            // the reserve has a texture.
            _waitingForNextLevel = true;
            CheckAndGoNextLevel();
        }

        public void OnBtnWithdrawClick()
        {
            Widgets.SoundManager.Get().PlaySfxButton();

            _objWithdrawDot.gameObject.SetActive(false);

            dialogWithdraw.ShowDialog();
        }

        public void OnBtnCdRewardClick()
        {
            Widgets.SoundManager.Get().PlaySfxButton();
            
            // The reward dialog is offered only once the countdown has run out; before that a
            // toast is shown.
            if (_cdRewardCounter <= TimeSpan.Zero)
            {
                CheckAndShowMoneyRewardDialog(XSRedPacketSourceIds.Cd);
            }
            else
            {
                Widgets.ToastManager.Get().ShowText("倒计时结束可领取");
            }
        }
        
        public void OnBtnDailyDividendClick()
        {
            Widgets.SoundManager.Get().PlaySfxButton();

            // The first click hides the guide and saves that it was seen, so Start and
            // OnJigsawPatternFinishEffectsPlayed do not show it again.
            if (_objGuideDailyDividend.gameObject.activeSelf)
            {
                _objGuideDailyDividend.gameObject.SetActive(false);

                var gameData = Entities.GameData.Get();
                gameData.displayGuideDailyDividendDone = true;
                gameData.Save();
            }

            GartaLioClient.CoreApi.StartLocalPage("com.xstone.android.sdk.DailyBonusActivity");
        }

        public void OnBtnTreasureBoxClick()
        {
            Widgets.SoundManager.Get().PlaySfxButton();

            CheckAndShowMoneyRewardDialog(XSRedPacketSourceIds.Airdrop);
        }

        public void OnBtnLuckyRewardClick()
        {
            CheckAndShowMoneyRewardDialog(XSRedPacketSourceIds.Lucky);
        }
    }
}
