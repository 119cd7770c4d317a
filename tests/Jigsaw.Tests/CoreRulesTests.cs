/*
 * Checks three parts of the game logic through their results alone: how a picture is cut into
 * pieces, how parsed withdraw configs are split by type, and how a tween's value moves over time.
 * Only the tween test needs a Player, which resets the scene and moves Time forward through Frame.
 */
using GARTALIO.Entities;
using Game;
using UnityEngine;
using Utils;
using Xunit;

namespace Jigsaw.Tests
{
    /// <summary>
    /// The picture cut, the withdraw info split and the tween, which need no scene.
    /// </summary>
    public class CoreRulesTests
    {
        [Fact]
        public void PictureCutCropsTheCentredSquareIntoFourPiecesInSlotOrder()
        {
            var pattern = JigsawPatternInfo.Create(new Texture2D(800, 600));

            // The cut keeps the centred square of an 800x600 texture: the 100 on the left is (800
            // - 600) / 2.
            Assert.Equal("100,0 600x600", pattern.sourceSprite.rect.ToString());
            var pieces = pattern.pieceInfos;
            // Each piece is a 300x300 quarter, ordered along x first and then y, so index 2 starts
            // at y 300.
            Assert.Equal(new[] { "100,0 300x300", "400,0 300x300", "100,300 300x300", "400,300 300x300" },
                         pieces.ConvertAll(p => p.centerSprite.rect.ToString()));
            // Borders reach only toward inner neighbours, 28% of a piece deep.
            Assert.Null(pieces[0].borderLeftSprite);
            Assert.Null(pieces[0].borderBottomSprite);
            // 84 is 28% of the 300 piece size, and the right border starts at 400, where the
            // neighbouring piece begins.
            Assert.Equal("400,0 84x300", pieces[0].borderRightSprite.rect.ToString());
            Assert.Equal("100,300 300x84", pieces[0].borderTopSprite.rect.ToString());
            Assert.Equal("316,300 84x300", pieces[3].borderLeftSprite.rect.ToString());
            Assert.Equal("400,216 300x84", pieces[3].borderBottomSprite.rect.ToString());
            Assert.Null(pieces[3].borderRightSprite);
            Assert.Null(pieces[3].borderTopSprite);
        }

        [Fact]
        public void WithdrawInfoSplitsByTypeAndToleratesMissingOrNullData()
        {
            // Type 1 goes to the new-user list, while types 2 and 3 both go to the no-limit list
            // as the same objects held in withdrawConfigs.
            var info = XSWithdrawInfo.FromJson("{\"withdrawConfigs\":[{\"id\":1,\"type\":1},{\"id\":20,\"type\":2},{\"id\":30,\"type\":3}]}");
            Assert.Equal(new[] { 1 }, info.newUserWithdrawConfigs.ConvertAll(c => c.id));
            Assert.Equal(new[] { 20, 30 }, info.noLimitWithdrawConfigs.ConvertAll(c => c.id));
            Assert.Same(info.withdrawConfigs[1], info.noLimitWithdrawConfigs[0]);

            // Missing data gives empty lists instead of null, and a JSON null gives the shared
            // Empty instance itself.
            var missing = XSWithdrawInfo.FromJson("{}");
            Assert.Empty(missing.withdrawConfigs);
            Assert.Empty(missing.newUserWithdrawConfigs);
            Assert.Same(XSWithdrawInfo.Empty, XSWithdrawInfo.FromJson("null"));
        }

        [Fact]
        public void TweenTurnsAtEachEndInPingPongAndClampsWhenNotRepeated()
        {
            var player = new Player();
            var pingPong = new PoorTween(1.0f, 0.8f, 1.0f, true, PoorTween.RepeatMode.PingPong);
            var once = new PoorTween(0.0f, 1.0f, 0.2f, false, PoorTween.RepeatMode.Normal);

            player.Frame(0.75f);
            pingPong.Update();
            // At 0.75 seconds the value has gone three quarters of the way from 1.0 toward 0.8:
            // 1.0 - 0.2 * 0.75 = 0.85.
            Assert.Equal(0.85f, pingPong.GetCurrentValue(), 3);
            player.Frame(0.5f);
            pingPong.Update();
            once.Update();
            // Past the end the time wraps to 0.25 and runs back from 0.8 toward 1.
            Assert.Equal(0.85f, pingPong.GetCurrentValue(), 3);
            // At 1.25 seconds this tween is well past its 0.2-second length, so it stays at its
            // end value of 1.
            Assert.Equal(1.0f, once.GetCurrentValue());
        }
    }
}
