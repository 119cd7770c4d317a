/*
 * Drives the game scene through Player and checks it through Find, TextOf, SlotOf and the shared
 * Log. It covers the first screen, a saved level, solving a level and moving to the next, and the
 * rules for dropping and picking up pieces. Every test calls LoadScene first, because each lookup
 * after it reads objects that loading creates. A test that needs a saved level sets GameData and
 * calls Save before loading, so the scene starts from that data. Log checks search or count text
 * lines written during the run, such as sound names and report calls.
 */
using System.Linq;
using Entities;
using Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Jigsaw.Tests
{
    /// <summary>
    /// Jobs 1 to 3: the start, a level played through, the next level; then the drop and pick-up
    /// rules the play rests on.
    /// </summary>
    public class LevelTests : GameTest
    {
        [Fact]
        public void StartShowsLevelOneInFourPiecesWithTheHudFilled()
        {
            Player.LoadScene();

            // At level 1 the label reads 第1关, and each of the four box slots holds exactly one
            // piece whose centre image has a sprite.
            Assert.Equal("第1关", TextOf("JigsawGamePanel/Level"));
            for (var i = 0; i < 4; i++)
            {
                var slot = Find("SmallSlot" + i).transform;
                Assert.Equal(1, slot.childCount);
                Assert.NotNull(slot.GetChild(0).Find("Image/Center").GetComponent<Image>().sprite);
            }
            Assert.Equal("0", TextOf("WithdrawBar/Text"));
            // The cooldown counter reads 00:19 straight after loading; RewardTests waits 20
            // seconds before it expects the claimable text.
            Assert.Equal("00:19", TextOf("BtnCdReward/Btn/Counter"));
            Assert.Equal("88元", TextOf("BtnDailyDividend/Btn/Amount"));
            Assert.NotNull(Find("WithdrawBar/Btn/Dot"));
            Assert.Null(Find("BtnDailyDividend/Guide"));
            Assert.Contains("GartaLioCoreApiMock.OnGameLoadOver", Log.ToString());
        }

        [Fact]
        public void StartLoadsTheSavedLevelWithItsPictureAndTheGuide()
        {
            // Level 2 is saved before loading; its background is expected to be
            // texInnerPatterns[1], and the dividend guide, absent at level 1, is expected to show.
            GameData.Get().level = 2;
            GameData.Get().Save();
            Player.LoadScene();

            Assert.Equal("第2关", TextOf("JigsawGamePanel/Level"));
            Assert.Same(Scene<MainLogic>().texInnerPatterns[1], Find("Table/Background").GetComponent<Image>().sprite.texture);
            Assert.NotNull(Find("BtnDailyDividend/Guide"));
        }

        [Fact]
        public void FourCorrectPiecesLockFinishSaveAndShowTheEffects()
        {
            Player.LoadScene();

            for (var i = 0; i < 4; i++)
            {
                // Piece i belongs in BigSlot i; one frame is run after the drop so the halo over
                // that slot has started to appear.
                Drop("Piece" + i, "BigSlot" + i);
                Assert.Equal("BigSlot" + i, SlotOf("Piece" + i));
                Player.Frame();
                Assert.True(Find("HaloEffectLayer/Halo" + i + "/Halo").GetComponent<Image>().color.a > 0);
            }
            // Splitting the log on the sound name gives one more part than there are matches, so
            // Length - 1 counts the plays: four drops give four sounds.
            Assert.Equal(4, Log.ToString().Split("sound: sfxInSlot").Length - 1);
            // Finishing level 1 saves level 2 under the game-data pref and logs a report for level
            // 1.
            Assert.Contains("\"level\":2", PlayerPrefs.GetString("game-data"));
            Assert.Contains("ReportLevel : 1", Log.ToString());

            // The camera effect and then the next-level button appear over time, so they are
            // polled with WaitUntil instead of checked at once.
            Assert.True(WaitUntil(() => Find("Table/CameraEffect") != null));
            Assert.True(Find("CameraEffect/Flash").GetComponent<Image>().color.a > 0.9f);
            Assert.True(WaitUntil(() => Find("BtnGoToLevel") != null));
            Assert.NotNull(Find("JigsawGamePanel/TwinkleEffectLayer"));
            Assert.Contains("sound: sfxTwinkle", Log.ToString());
        }

        [Fact]
        public void NextLevelStartsOnTheSecondBuiltInPicture()
        {
            Player.LoadScene();
            SolveLevel();

            // The click must hit the button; after it the finish effects are gone and every piece
            // is back in a SmallSlot.
            Assert.True(Player.Click("BtnGoToLevel"));

            Assert.Equal("第2关", TextOf("JigsawGamePanel/Level"));
            Assert.Same(Scene<MainLogic>().texInnerPatterns[1], Find("Table/Background").GetComponent<Image>().sprite.texture);
            Assert.Null(Find("BtnGoToLevel"));
            Assert.Null(Find("Table/CameraEffect"));
            Assert.All(Enumerable.Range(0, 4), i => Assert.StartsWith("SmallSlot", SlotOf("Piece" + i)));
        }

        [Fact]
        public void DropRulesKeepCorrectPiecesSwapMisplacedOnesAndReturnOutsideDrops()
        {
            Player.LoadScene();
            var slotOfPiece1 = SlotOf("Piece1");
            var slotOfPiece2 = SlotOf("Piece2");

            // Piece0 is placed correctly, so dropping Piece1 on BigSlot0 leaves Piece0 there and
            // returns Piece1 to its box slot.
            Drop("Piece0", "BigSlot0");
            Drop("Piece1", "BigSlot0");
            Assert.Equal("BigSlot0", SlotOf("Piece0"));
            Assert.Equal(slotOfPiece1, SlotOf("Piece1"));

            // A misplaced piece is displaced into the box slot the dropped piece came from.
            Drop("Piece1", "BigSlot2");
            Drop("Piece2", "BigSlot2");
            Assert.Equal("BigSlot2", SlotOf("Piece2"));
            // Piece1 ends in the box slot Piece2 came from, which was saved before any move.
            Assert.Equal(slotOfPiece2, SlotOf("Piece1"));

            // Outside every slot: back to its big slot from the table, to the first free box slot
            // from the box.
            Drop("Piece3", "BigSlot1");
            // The level label is used as a drop point outside every slot.
            Drop("Piece3", "JigsawGamePanel/Level");
            Assert.Equal("BigSlot1", SlotOf("Piece3"));
            // Counts Piece1's own box slot as free, because Piece1 leaves it when it is picked up.
            var firstIdle = Enumerable.Range(0, 4).Select(i => Find("SmallSlot" + i).transform)
                                      .First(slot => slot.childCount == 0 || slot.GetChild(0).name == "Piece1");
            Drop("Piece1", "JigsawGamePanel/Level");
            Assert.Equal(firstIdle.name, SlotOf("Piece1"));
        }

        [Fact]
        public void PickUpRulesLockCorrectPiecesAndWaitForMovingOnes()
        {
            Player.LoadScene();
            Drop("Piece0", "BigSlot0");
            Drop("Piece1", "BigSlot2");

            // Piece0 is placed correctly, so dragging it to BigSlot1 leaves it locked in BigSlot0.
            Drop("Piece0", "BigSlot1");
            Assert.Equal("BigSlot0", SlotOf("Piece0"));

            // A misplaced piece is picked up only when the press lands on it.
            var piece1 = Find("Piece1").GetComponent<JigsawPiece>();
            // A press at (-20, -20) is expected to miss Piece1, so OnBeginDrag leaves it in the
            // InSlot state and a later drop still works.
            piece1.OnBeginDrag(new PointerEventData { position = new Vector2(-20, -20) });
            Assert.Equal(JigsawPiece.PieceState.InSlot, piece1.state);
            Drop("Piece1", "BigSlot1");
            Assert.Equal("BigSlot1", SlotOf("Piece1"));

            // While a piece flies back to the box no other piece is picked up.
            var slotOfPiece3 = SlotOf("Piece3");
            // Piece2, dropped outside, flies back through MovingLayer; the drag on Piece3 starts
            // during that flight and is expected to move nothing.
            Assert.True(Player.Drag("Piece2", "JigsawGamePanel/Level"));
            Assert.True(Player.Drag("Piece3", "BigSlot3"));
            // Piece3's slot is checked only after MovingLayer is empty, once the flight has ended.
            Assert.True(WaitUntil(() => Find("MovingLayer").transform.childCount == 0));
            Assert.Equal(slotOfPiece3, SlotOf("Piece3"));
        }
    }
}
