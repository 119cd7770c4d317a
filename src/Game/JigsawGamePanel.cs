/*
 * Runs one jigsaw round: Awake caches slots, pieces, halos and layers by child name, and
 * StartNewLevel cuts a texture into piece images and scatters the pieces into the box's small
 * slots. Drag handlers move a piece onto the dragging layer, then onto the moving layer with a
 * target slot chosen from where it was dropped. A piece counts as correct in the big slot whose
 * index equals its no; OnPieceInCorrectSlot counts these, and once all are placed, delayed Invoke
 * calls play the camera flash and then the twinkles, reporting each stage to MainLogic.
 */
using System.Collections.Generic;
using Utils;
using UnityEngine;
using UnityEngine.UI;
using Widgets;

namespace Game
{
    public class JigsawGamePanel : MonoBehaviour
    {
        public MainLogic mainLogic;

        private Text _textLevel;
        private Image _imageTableBackground;
        /// <summary>
        /// Parallel to _colliderBigPieceSlots by index; big slot i is the correct place for the
        /// piece whose no is i.
        /// </summary>
        private List<Transform> _objBigPieceSlots;
        private List<BoxCollider2D> _colliderBigPieceSlots;
        private Transform _objCameraEffect;
        private Image _imageCameraEffectPhoto;
        private Image _imageCameraEffectFlash;
        /// <summary>
        /// Flash image alpha; Update lowers it by 0.4 per second while the camera effect is shown,
        /// so a full flash fades out in 2.5 seconds.
        /// </summary>
        private float _cameraFlashAlpha;
        private Transform _objBox;
        /// <summary>
        /// Small slots in the box, by index; StartNewLevel puts exactly one piece in each.
        /// </summary>
        private List<Transform> _objSmallPieceSlots;
        /// <summary>
        /// Indexed by piece no, since Awake assigns each no from the same loop index used to add
        /// it.
        /// </summary>
        private List<JigsawPiece> _pieces;
        private List<JigsawPieceHaloEffect> _pieceHaloEffects;
        /// <summary>
        /// Holds pieces travelling to a slot; while this or the dragging layer has any child, no
        /// new drag can start.
        /// </summary>
        private Transform _objMovingLayer;
        private Transform _objDraggingLayer;
        private Transform _objTwinkleEffectLayer;        

        private int _level;
        private JigsawPatternInfo _patternInfo;

        private GameState _state;
        /// <summary>
        /// Number of OnPieceInCorrectSlot calls since StartNewLevel; the round ends when it reaches
        /// the piece count.
        /// </summary>
        private int _correctPieceCount;

        private void Awake()
        {
            // 1. table
            _textLevel = transform.Find("Level").GetComponent<Text>();
            // Texts and sprites stay empty until StartNewLevel fills them.
            _textLevel.text = null;
            var objTable = transform.Find("Table");
            _imageTableBackground = objTable.Find("Background").GetComponent<Image>();
            _imageTableBackground.sprite = null;
            var objBigSlots = objTable.Find("Slots");
            _objBigPieceSlots = new List<Transform>();
            _colliderBigPieceSlots = new List<BoxCollider2D>();
            for (var i = 0; i < objBigSlots.childCount; ++i)
            {
                var objChild = objBigSlots.GetChild(i);
                _objBigPieceSlots.Add(objChild);
                // Each big slot child's BoxCollider2D is what HandlePieceOnEndDrag tests the drop
                // point against.
                _colliderBigPieceSlots.Add(objChild.GetComponent<BoxCollider2D>());
            }

            _objCameraEffect = objTable.Find("CameraEffect");
            _objCameraEffect.gameObject.SetActive(false);
            _imageCameraEffectPhoto = _objCameraEffect.Find("Photo").GetComponent<Image>();
            _imageCameraEffectPhoto.sprite = null;
            _imageCameraEffectFlash = _objCameraEffect.Find("Flash").GetComponent<Image>();

            // 2. pieces
            _objBox = transform.Find("Box");
            // The box stays hidden until StartNewLevel shows it.
            _objBox.gameObject.SetActive(false);
            var objSmallSlots = _objBox.Find("Slots");
            _objSmallPieceSlots = new List<Transform>();
            _pieces = new List<JigsawPiece>();
            for (var i = 0; i < objSmallSlots.childCount; ++i)
            {
                var objSmallSlot = objSmallSlots.GetChild(i);
                _objSmallPieceSlots.Add(objSmallSlot);
                // Each small slot starts with its piece as child 0, and that slot's index becomes
                // the piece's permanent no.
                var piece = objSmallSlot.GetChild(0).GetComponent<JigsawPiece>();
                piece.gamePanel = this;
                piece.no = i;
                _pieces.Add(piece);
            }

            // 3. piece halo effects
            var halosRoot = transform.Find("HaloEffectLayer");
            _pieceHaloEffects = new List<JigsawPieceHaloEffect>();
            for (var i = 0; i < halosRoot.childCount; ++i)
            {
                var effect = halosRoot.GetChild(i).GetComponent<JigsawPieceHaloEffect>();
                _pieceHaloEffects.Add(effect);
            }

            // 4. layers
            _objMovingLayer = transform.Find("MovingLayer");
            _objDraggingLayer = transform.Find("DraggingLayer");
            _objTwinkleEffectLayer = transform.Find("TwinkleEffectLayer");
            _objTwinkleEffectLayer.gameObject.SetActive(false);
        }

        private void Update()
        {
            // Fading runs only while the camera effect is active; PlayCameraEffects turns it on
            // and StartNewLevel turns it off.
            if (_objCameraEffect.gameObject.activeSelf)
            {
                if (_cameraFlashAlpha > 0.0f)
                {
                    _cameraFlashAlpha -= 0.4f * Time.deltaTime;
                }
                // Clamp because the subtraction can overshoot: alpha 0.01 minus 0.4 × 0.033 gives
                // about -0.003.
                if (_cameraFlashAlpha < 0.0f)
                {
                    _cameraFlashAlpha = 0.0f;
                }
                UpdateCameraEffectFlashDisplay();            
            }            
        }

        private void UpdateCameraEffectFlashDisplay()
        {
            var color = _imageCameraEffectFlash.color;
            color.a = _cameraFlashAlpha;
            _imageCameraEffectFlash.color = color;
        }

        /// <summary>
        /// Pieces are taken in random order, then the piece at orders[i] gets its own image and is
        /// placed in small slot i, so the box layout is shuffled.
        /// </summary>
        public void StartNewLevel(int level, Texture2D texture)
        {
            _level = level;
            _patternInfo = JigsawPatternInfo.Create(texture);
            // Setting Playing makes any camera or twinkle Invoke still pending from a finished
            // round do nothing, since both check for Finished.
            _state = GameState.Playing;
            _correctPieceCount = 0;

            // 1. table
            _textLevel.text = "第" + _level + "关";
            _imageTableBackground.sprite = _patternInfo.sourceSprite;
            _imageCameraEffectPhoto.sprite = _patternInfo.sourceSprite;

            // 2. pieces
            _objBox.gameObject.SetActive(true);
            // For example, with orders [2, 0, 3, 1] piece 2 lands in small slot 0 and piece 0 in
            // small slot 1, while each keeps its own no.
            var orders = GenRandomOrders(_pieces.Count);
            for (var i = 0; i < _pieces.Count; ++i)
            {
                var pieceIndex = orders[i];
                var piece = _pieces[pieceIndex];
                // Images are chosen by pieceIndex, the piece's no, not by the small slot, so
                // shuffling moves pieces without changing which image each carries.
                piece.SetupPieceImages(_patternInfo.pieceInfos[pieceIndex]);
                piece.transform.SetParent(_objSmallPieceSlots[i]);
                piece.transform.localPosition = Vector3.zero;
                piece.transform.localScale = JigsawPiece.SmallModeScale;
                piece.state = JigsawPiece.PieceState.InSlot;
                // targetSlotInfo records the small slot the piece now occupies;
                // HandlePieceOnBeginDrag copies it into lastSlotInfo so a drop can send the piece
                // back there.
                piece.lastSlotInfo = null;
                piece.targetSlotInfo = new JigsawPiece.SlotInfo
                {
                    slot = _objSmallPieceSlots[i],
                    no = i,
                    type = JigsawPiece.SlotType.Small
                };
            }

            // Effects from the previous round are hidden again.
            _objCameraEffect.gameObject.SetActive(false);
            _objTwinkleEffectLayer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Draws without replacement from the remaining indices, so the result is a permutation of
        /// 0..length-1; the int Random.Range excludes its upper bound, keeping i in range, and
        /// length 0 yields an empty list.
        /// </summary>
        private static List<int> GenRandomOrders(int length)
        {
            var remaining = new List<int>();
            for (var i = 0; i < length; ++i)
            {
                remaining.Add(i);
            }
            var orders = new List<int>();
            while (remaining.Count > 0)
            {
                var i = Random.Range(0, remaining.Count);
                orders.Add(remaining[i]);
                remaining.RemoveAt(i);
            }
            return orders;
        }

        /// <summary>
        /// Returns the lowest-index small slot that has no child, or null when every small slot
        /// holds something.
        /// </summary>
        private JigsawPiece.SlotInfo GetFirstIdleSmallPieceSlot()
        {
            for (var i = 0; i < _objSmallPieceSlots.Count; ++i)
            {
                var slotObj = _objSmallPieceSlots[i];
                if (slotObj.childCount <= 0)
                {
                    return new JigsawPiece.SlotInfo
                    {
                        slot = slotObj,
                        no = i,
                        type = JigsawPiece.SlotType.Small
                    };
                }
            }
            return null;
        }

        public void HandlePieceOnBeginDrag(JigsawPiece piece, Vector3 position)
        {
            // Only one piece moves at a time: a drag is ignored while any piece is being dragged
            // or travelling, leaving that piece's state and slot info untouched.
            if (_objMovingLayer.childCount <= 0 && _objDraggingLayer.childCount <= 0)
            {
                piece.transform.SetParent(_objDraggingLayer);
                piece.state = JigsawPiece.PieceState.Dragging;
                // The source slot is kept so HandlePieceOnEndDrag can send this piece, or a
                // displaced one, back to it.
                piece.lastSlotInfo = piece.targetSlotInfo;
                piece.targetSlotInfo = null;
            }
        }

        public void HandlePieceOnDrag(JigsawPiece piece, Vector3 position)
        {
            // The piece follows the pointer in world space.
            piece.transform.position = position;
        }

        public void HandlePieceOnEndDrag(JigsawPiece piece, Vector3 position)
        {
            // 1. find a slot
            JigsawPiece.SlotInfo slotInfo = null;
            // 1.1 big slots
            for (var i = 0; i < _colliderBigPieceSlots.Count; ++i)
            {
                // The first big slot whose collider contains the drop point decides the outcome;
                // the break below stops the search there.
                var collider = _colliderBigPieceSlots[i];
                if (collider.OverlapPoint(position))
                {
                    // find the first big slot
                    var slot = _objBigPieceSlots[i];
                    if (slot.childCount > 0)
                    {
                        // big slot is not idle
                        var pieceOther = slot.GetChild(0).GetComponent<JigsawPiece>();
                        // Dropping onto a slot that already holds its correct piece sends the
                        // dragged piece back where it came from.
                        if (pieceOther.no == i)
                        {
                            // the occupying piece is already correct
                            slotInfo = piece.lastSlotInfo;
                        }
                        else
                        {
                            // other piece
                            pieceOther.transform.SetParent(_objMovingLayer);
                            pieceOther.state = JigsawPiece.PieceState.MoveToSlot;
                            pieceOther.lastSlotInfo = null;
                            pieceOther.targetSlotInfo = piece.lastSlotInfo.type == JigsawPiece.SlotType.Small
                                                            ? piece.lastSlotInfo
                                                            : GetFirstIdleSmallPieceSlot();
                        }
                    }
                    // Reached when the slot was empty or its occupant was just evicted, so the
                    // dragged piece takes the big slot.
                    if (slotInfo == null)
                    {
                        slotInfo = new JigsawPiece.SlotInfo
                        {
                            slot = slot,
                            no = i,
                            type = JigsawPiece.SlotType.Big
                        };
                    }
                    break;
                }
            }
            // 1.2 small slots
            if (slotInfo == null)
            {
                // Dropped outside every big slot. A piece from the box goes to the first idle
                // small slot, which may be its own now-empty slot or a lower gap: taken from slot
                // 3 while slot 1 is empty, it lands in slot 1. A piece from a big slot returns to
                // it.
                slotInfo = piece.lastSlotInfo.type == JigsawPiece.SlotType.Small
                               ? GetFirstIdleSmallPieceSlot()
                               : piece.lastSlotInfo;
            }
            // 2.move to the target slot
            piece.transform.SetParent(_objMovingLayer);
            piece.state = JigsawPiece.PieceState.MoveToSlot;
            piece.lastSlotInfo = null;
            piece.targetSlotInfo = slotInfo;
        }

        public void OnPieceInCorrectSlot(JigsawPiece piece)
        {
            // The halo is picked by piece no.
            _pieceHaloEffects[piece.no].PlayEffect();
            // Each call adds one; the count does not record which piece called.
            _correctPieceCount++;
            
            mainLogic.OnJigsawPieceInCorrectSlot(_correctPieceCount);

            // When the count reaches the number of pieces the round is Finished and MainLogic is
            // told at once, while the camera effect waits 0.75 seconds.
            if (_correctPieceCount >= _pieces.Count)
            {
                _state = GameState.Finished;
                Invoke(nameof(PlayCameraEffects), 0.75f);
                mainLogic.OnJigsawPatternFinished();
            }
        }

        private void PlayCameraEffects()
        {
            // The state check drops this call if StartNewLevel began a new round during the delay.
            if (_state == GameState.Finished)
            {
                SoundManager.Get().PlaySfxCamera();
                _objCameraEffect.gameObject.SetActive(true);
                // The flash starts fully visible and Update fades it out.
                _cameraFlashAlpha = 1.0f;
                UpdateCameraEffectFlashDisplay();
                // Twinkles come one second after the flash, 1.75 seconds after the last piece was
                // placed.
                Invoke(nameof(PlayTwinkleEffects), 1.0f);
            }
        }

        private void PlayTwinkleEffects()
        {
            if (_state == GameState.Finished)
            {
                SoundManager.Get().PlaySfxTwinkle();
                _objTwinkleEffectLayer.gameObject.SetActive(true);
                for (var i = 0; i < _objTwinkleEffectLayer.childCount; ++i)
                {
                    // Each twinkle child is reset so its effect restarts on every finished round.
                    _objTwinkleEffectLayer.GetChild(i).GetComponent<TwinkleEffect>().ResetEffect();
                }
                // MainLogic hears that the effects have played only after the twinkle layer is
                // shown.
                mainLogic.OnJigsawPatternFinishEffectsPlayed();
            }
        }

        /// <summary>
        /// Ready is the field's default before the first StartNewLevel; the code only assigns
        /// Playing and Finished.
        /// </summary>
        private enum GameState
        {
            Ready,
            Playing,
            Finished
        }
    }
}
