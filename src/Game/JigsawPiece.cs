/*
 * Drives one jigsaw piece. It holds the piece's five sprite layers and slides the piece into its
 * target slot each frame. It scales the piece to full size for big slots and dragging and shrinks
 * it for small slots, and it pulses a halo while the piece is dragged. Drag events are turned into
 * world points on the game canvas and handed to gamePanel, which decides what happens; OnDrag and
 * OnEndDrag act only while state is Dragging. When a piece settles in the big slot whose number
 * equals its own no, it reports itself through gamePanel.OnPieceInCorrectSlot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class JigsawPiece : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Update reads this value to choose the movement, the target scale and the halo alpha.
        /// </summary>
        public enum PieceState
        {
            InSlot = 0,
            MoveToSlot = 1,
            Dragging = 2,
        }
        
        public enum SlotType
        {
            Big = 0,
            Small = 1,
        }

        /// <summary>
        /// Describes a slot: no is compared with the piece's no to detect the correct slot, and
        /// type picks the move speed and scale.
        /// </summary>
        public class SlotInfo
        {
            public Transform slot;
            public int no;
            public SlotType type;
        }
        
        /// <summary>
        /// These speeds are world units per second, multiplied by Time.deltaTime in Update, so
        /// small slots are approached faster.
        /// </summary>
        public const float BigMoveSpeed = 14;
        public const float SmallMoveSpeed = 20;
        public static readonly Vector3 BigModeScale = Vector3.one;
        public static readonly Vector3 SmallModeScale = Vector3.one * 0.3f;
        /// <summary>
        /// Added or subtracted once per frame with no deltaTime, so growing from 0.3 to 1 takes
        /// three frames (0.6, 0.9, then 1.2 clamped to 1).
        /// </summary>
        public static readonly Vector3 ScaleSpeed = Vector3.one * 0.3f;

        private Image _imageCenter;
        private Image _imageBorderLeft;
        private Image _imageBorderBottom;
        private Image _imageBorderRight;
        private Image _imageBorderTop;

        private Image _imageHalo;
        private Utils.PoorTween _tweenHalo;

        private BoxCollider2D _collider;

        public JigsawGamePanel gamePanel;
        public int no;
        public PieceState state = PieceState.InSlot;
        public SlotInfo lastSlotInfo;
        public SlotInfo targetSlotInfo;

        /// <summary>
        /// Expects a child "Image" with Center and four Border children, a child "Halo" and a
        /// BoxCollider2D on this object; a missing child makes this method throw.
        /// </summary>
        private void Awake()
        {
            var objImage = transform.Find("Image");
            _imageCenter = objImage.Find("Center").GetComponent<Image>();
            // The sprites are cleared so the piece shows nothing until SetupPieceImages assigns
            // the sprites for its cut.
            _imageCenter.sprite = null;
            _imageBorderLeft = objImage.Find("BorderLeft").GetComponent<Image>();
            _imageBorderLeft.sprite = null;
            _imageBorderBottom = objImage.Find("BorderBottom").GetComponent<Image>();
            _imageBorderBottom.sprite = null;
            _imageBorderRight = objImage.Find("BorderRight").GetComponent<Image>();
            _imageBorderRight.sprite = null;
            _imageBorderTop = objImage.Find("BorderTop").GetComponent<Image>();
            _imageBorderTop.sprite = null;
            
            _imageHalo = transform.Find("Halo").GetComponent<Image>();
            // This tween is advanced only in frames where the piece is being dragged.
            _tweenHalo = new Utils.PoorTween(0.3f, 0.7f, 0.5f, true, Utils.PoorTween.RepeatMode.PingPong);

            _collider = GetComponent<BoxCollider2D>();
        }
        
        public void SetupPieceImages(JigsawPieceInfo pieceInfo)
        {
            _imageCenter.sprite = pieceInfo.centerSprite;
            _imageBorderLeft.sprite = pieceInfo.borderLeftSprite;
            _imageBorderBottom.sprite = pieceInfo.borderBottomSprite;
            _imageBorderRight.sprite = pieceInfo.borderRightSprite;
            _imageBorderTop.sprite = pieceInfo.borderTopSprite;
        }
        
        // Update is called once per frame
        void Update()
        {
            if (state == PieceState.MoveToSlot)
            {
                if (targetSlotInfo != null)
                {
                    Vector3 position = transform.position;
                    Vector3 targetPosition = targetSlotInfo.slot.transform.position;
                    float distance = Vector3.Distance(position, targetPosition);
                    // The step is per frame; once the remaining distance is no longer than one
                    // step, the piece snaps into place instead of overshooting. At speed 14 and 60
                    // fps the step is about 0.23 units.
                    float speed = ((targetSlotInfo.type == SlotType.Big) ? BigMoveSpeed : SmallMoveSpeed) * Time.deltaTime;
                    if (distance > speed)
                    {
                        transform.position = Vector3.MoveTowards(position, targetPosition, speed);
                    }
                    else
                    {
                        // Reparenting into the slot and zeroing the local position makes the piece
                        // follow the slot from now on.
                        transform.SetParent(targetSlotInfo.slot);
                        transform.localPosition = Vector3.zero;
                        state = PieceState.InSlot;
                        
                        // Only big slots play the drop sound and can count as correct; a matching
                        // no in a small slot reports nothing.
                        if (targetSlotInfo.type == SlotType.Big)
                        {
                            Widgets.SoundManager.Get().PlaySfxInSlot();
                            if (targetSlotInfo.no == no)
                            {
                                gamePanel.OnPieceInCorrectSlot(this);
                            }
                        }
                    }
                }
            }
            
            // A piece being dragged, or resting in or heading to a big slot, grows toward full
            // size; only z is compared, so the scale is treated as uniform.
            if (state == PieceState.Dragging || 
                ((state == PieceState.InSlot || state == PieceState.MoveToSlot) && 
                 targetSlotInfo != null && targetSlotInfo.type == SlotType.Big))
            {
                if (transform.localScale.z < BigModeScale.z)
                {
                    transform.localScale = transform.localScale + ScaleSpeed;
                }
                if (transform.localScale.z > BigModeScale.z)
                {
                    transform.localScale = BigModeScale;
                }
            }
            else if (state == PieceState.InSlot || state == PieceState.MoveToSlot)
            {
                // A piece resting in or heading to a small slot shrinks by 0.3 per frame, for
                // example 1 to 0.7 to 0.4 to 0.1, which is clamped to 0.3; with no target slot the
                // scale is left as is.
                if (targetSlotInfo != null && targetSlotInfo.type == SlotType.Small)
                {
                    if (transform.localScale.z > SmallModeScale.z)
                    {
                        transform.localScale = transform.localScale - ScaleSpeed;
                    }
                    if (transform.localScale.z < SmallModeScale.z)
                    {
                        transform.localScale = SmallModeScale;
                    }
                }
            }
            
            // The halo is visible only during a drag; in every other state its alpha is forced to
            // 0.
            var color = _imageHalo.color;
            if (state == PieceState.Dragging)
            {
                _tweenHalo.Update();
                color.a = _tweenHalo.GetCurrentValue();
            }
            else
            {
                color.a = 0;
            }
            _imageHalo.color = color;
        }
        
        /// <summary>
        /// A drag can start only from a piece resting in a slot.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (state == PieceState.InSlot && targetSlotInfo != null)
            {
                Vector3 worldVector;
                // Converts the pointer's screen position to a world point on the game canvas plane
                // using the main camera; all three drag handlers use the same conversion.
                RectTransformUtility.ScreenPointToWorldPointInRectangle(gamePanel.mainLogic.objGameCanvas, eventData.position, Camera.main, out worldVector);
                
                // A piece in a small slot can always be picked up. A piece in a big slot can be
                // picked up only if it is not in its own numbered slot and the pointer lies inside
                // its collider, so correctly placed pieces stay fixed.
                if (targetSlotInfo.type == SlotType.Small ||
                    (targetSlotInfo.no != no && _collider.OverlapPoint(worldVector)))
                {
                    // This handler does not change state itself; OnDrag and OnEndDrag respond only
                    // after state has become Dragging.
                    gamePanel.HandlePieceOnBeginDrag(this, worldVector);
                }
            }
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            if (state == PieceState.Dragging)
            {
                Vector3 worldVector;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(gamePanel.mainLogic.objGameCanvas, eventData.position, Camera.main, out worldVector);
                
                gamePanel.HandlePieceOnDrag(this, worldVector);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (state == PieceState.Dragging)
            {
                Vector3 worldVector;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(gamePanel.mainLogic.objGameCanvas, eventData.position, Camera.main, out worldVector);
                
                gamePanel.HandlePieceOnEndDrag(this, worldVector);
            }
        }
    }
}
