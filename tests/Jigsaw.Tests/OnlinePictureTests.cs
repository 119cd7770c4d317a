/*
 * Runs the scene with saved data set by SaveLevel. It checks that level 3 uses pictures from the
 * server started by StartServer, that the saved picture list and page number grow as pages come
 * in, and that network and picture failures show the error dialog, whose button retries. A test
 * that never calls StartServer has no server to reach, which is how the network failures come
 * about. Dispose stops the server when one was started, then runs the base cleanup.
 */
using System.Collections.Generic;
using System.Linq;
using Api;
using Api.Entities;
using Entities;
using Game;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jigsaw.Tests
{
    /// <summary>
    /// Jobs 3 and 4 past the built-in pictures: the server's pictures, kept ahead in a buffer, and
    /// the network failures, with the picture server stand-in started by the test.
    /// </summary>
    public class OnlinePictureTests : GameTest
    {
        /// <summary>
        /// Network failures and picture failures both use this dialog; only the message text
        /// differs.
        /// </summary>
        private const string ErrorDialog = "DialogGameDataNetworkError";
        private WebApplication _server;

        private void StartServer()
        {
            _server = PictureServer.Server.Create(new string[0]);
            // Waits for the start so the server is already listening before the scene sends its
            // first request.
            _server.StartAsync().Wait();
        }

        private static void SaveLevel(int level, List<PictureInfo> pictureInfos = null)
        {
            var gameData = GameData.Get();
            gameData.level = level;
            gameData.pictureInfos = pictureInfos ?? new List<PictureInfo>();
            // With no list the saved pictures are cleared and the page number set to 0; with a
            // list it is set to 5, the value the first test expects after fetching.
            gameData.currentPageNum = pictureInfos == null ? 0 : 5;
            gameData.Save();
        }

        private static PictureInfo Picture(string file)
        {
            // The keyword is the file name, so tests can tell which picture is first.
            return new PictureInfo { keyword = file, pic = "http://api.example:8098/pictures/" + file };
        }

        [Fact]
        public void LevelThreeUsesTheServersPicturesKeptAheadInABuffer()
        {
            StartServer();
            SaveLevel(3);
            Player.LoadScene();

            Assert.NotNull(Find("LoadingGameData/Spinner"));
            Assert.True(WaitUntil(() => TextOf("JigsawGamePanel/Level") == "第3关"));
            Assert.Null(Find("LoadingGameData"));
            // The first picture is blank-600x800, and the 600x600 square cut from it starts at y =
            // (800 - 600) / 2 = 100.
            Assert.Equal("0,100 600x600", Find("Table/Background").GetComponent<Image>().sprite.rect.ToString());

            // Reads the private buffer of downloaded textures, which is expected to fill up to
            // five ahead of play.
            var textures = Field<List<Texture2D>>(Scene<MainLogic>(), "_texPatternOnlines");
            Assert.True(WaitUntil(() => textures.Count == 5));
            Assert.Equal(50, GameData.Get().pictureInfos.Count);
            Assert.Contains("\"currentPageNum\":5", PlayerPrefs.GetString("game-data"));
            Assert.Equal(new[] { "blank-600x800", "blank-640x640", "blank-800x600" }, GameData.Get().pictureInfos.Take(3).Select(p => p.keyword));
        }

        [Fact]
        public void WithoutTheServerLevelThreeShowsTheErrorAndRetryCarriesOnOnceItRuns()
        {
            SaveLevel(3);
            Player.LoadScene();

            // With no server the dialog reads 网络连接失败，请重试 (network failed, retry), and its button
            // reads 重试 (retry).
            Assert.True(WaitUntil(() => Find(ErrorDialog) != null));
            Assert.Equal("网络连接失败，请重试", TextOf(ErrorDialog + "/Background/Message"));
            Assert.Equal("重试", TextOf(ErrorDialog + "/Background/BtnClose/Text"));

            // The server is started before the click, so the retry succeeds and level 3 loads.
            StartServer();
            Assert.True(Player.Click(ErrorDialog + "/Background/BtnClose"));
            Assert.True(WaitUntil(() => TextOf("JigsawGamePanel/Level") == "第3关"));
        }

        [Fact]
        public void AFailedPageFetchKeepsTheGuardWhileThePictureStepRunsSoNoSecondChainStarts()
        {
            // Level 1 without the server: the player is not blocked, so each failed page fetch is
            // followed by a picture download, during which a level check must not start another.
            SaveLevel(1, new List<PictureInfo> { Picture("blank-800x600.png") });
            Player.LoadScene();
            // With a 1-second limit, WaitUntil must return false: _apiCalling stays true for that
            // whole second, across the failed fetch and the download after it.
            Assert.False(WaitUntil(() => !Field<bool>(Scene<MainLogic>(), "_apiCalling"), 1));
        }

        [Fact]
        public void ApiClientThrowsMinusOneWithoutServerAndMinusThreeForAnErrorStatus()
        {
            Player.LoadScene();
            var noServer = ApiClient.GetPictureInfos(1);
            Assert.True(WaitUntil(() => noServer.IsCompleted));
            // The status is -1 when nothing answers and -3 when the server rejects page 0, with
            // the server's message carried over.
            Assert.Equal(-1, ((ApiException)noServer.Exception.InnerException).ApiStatus);

            StartServer();
            var badPage = ApiClient.GetPictureInfos(0);
            Assert.True(WaitUntil(() => badPage.IsCompleted));
            var error = (ApiException)badPage.Exception.InnerException;
            Assert.Equal(-3, error.ApiStatus);
            Assert.Equal("page_num must be 1 or more", error.Message);
        }

        [Fact]
        public void APictureThatFailsFiveTimesInARowIsDropped()
        {
            StartServer();
            var pictures = new List<PictureInfo> { Picture("missing.png") };
            // One missing picture followed by 49 good ones makes 50, a full saved list.
            pictures.AddRange(Enumerable.Repeat(0, 49).Select(_ => Picture("blank-800x600.png")));
            SaveLevel(3, pictures);
            Player.LoadScene();

            for (var i = 1; i <= 5; i++)
            {
                Assert.True(WaitUntil(() => Find(ErrorDialog) != null));
                Assert.Equal("图片加载失败，请重试", TextOf(ErrorDialog + "/Background/Message"));
                // The first four dialogs still have missing.png at the front; by the fifth it has
                // been removed, so the last retry loads blank-800x600.
                Assert.Equal(i < 5 ? "missing.png" : "blank-800x600.png", GameData.Get().pictureInfos[0].keyword);
                Assert.True(Player.Click(ErrorDialog + "/Background/BtnClose"));
            }
            Assert.True(WaitUntil(() => TextOf("JigsawGamePanel/Level") == "第3关"));
            // For an 800x600 picture the square is centred on x: (800 - 600) / 2 = 100.
            Assert.Equal("100,0 600x600", Find("Table/Background").GetComponent<Image>().sprite.rect.ToString());
        }

        public override void Dispose()
        {
            // _server is null when the test never started it.
            _server?.StopAsync().Wait();
            base.Dispose();
        }
    }
}
