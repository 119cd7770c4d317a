using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Cuts a square center crop of the texture into a 2x2 grid of pieces, with neighbor border
    /// strips for the tabs.
    /// </summary>
    public class JigsawPatternInfo
    {
        public Sprite sourceSprite;
        public List<JigsawPieceInfo> pieceInfos;

        public static JigsawPatternInfo Create(Texture2D texture)
        {
            // 1. Clip 
            var s1 = texture.width;
            var s2 = texture.height;
            var s = Mathf.Min(s1, s2);
            // Center square crop; for 800x600, s is 600 and the rect starts at x 100, y 0.
            var clipRect = new Rect((s1 - s) * 0.5f, (s2 - s) * 0.5f, s, s);
            var spritePicture = Sprite.Create(texture, clipRect, Vector2.zero);

            // 2. piece info dict
            var l1 = s * 0.5f;
            // Border strip depth is 28% of a piece edge; for s 600, pieces are 300 and strips 84.
            var l2 = l1 * 0.28f;
            var pieceInfoList = new List<JigsawPieceInfo>();
            // i is the row counted from the bottom (texture origin) and j the column; pieces are
            // added row-major, so index i*2+j matches the slot numbering.
            for (var i = 0; i < 2; ++i)
            {
                for (var j = 0; j < 2; ++j)
                {
                    var pieceFrame = new Rect(clipRect.x + j * l1, clipRect.y + i * l1, l1, l1);
                    var spriteCenter = Sprite.Create(texture, pieceFrame, Vector2.zero);
                    Sprite spriteBorderLeft = null;
                    // Borders are cut only toward an inner neighbor; outer edges get null sprites.
                    if (j > 0)
                    {
                        var borderFrame = new Rect(pieceFrame.x - l2, pieceFrame.y, l2, pieceFrame.height);
                        spriteBorderLeft = Sprite.Create(texture, borderFrame, Vector2.zero);
                    }
                    Sprite spriteBorderBottom = null;
                    if (i > 0)
                    {
                        var borderFrame = new Rect(pieceFrame.x, pieceFrame.y - l2, pieceFrame.width, l2);
                        spriteBorderBottom = Sprite.Create(texture, borderFrame, Vector2.zero);
                    }
                    Sprite spriteBorderRight = null;
                    if (j < 1)
                    {
                        var borderFrame = new Rect(pieceFrame.x + pieceFrame.width, pieceFrame.y, l2, pieceFrame.height);
                        spriteBorderRight = Sprite.Create(texture, borderFrame, Vector2.zero);
                    }
                    Sprite spriteBorderTop = null;
                    if (i < 1)
                    {
                        var borderFrame = new Rect(pieceFrame.x, pieceFrame.y + pieceFrame.height, pieceFrame.width, l2);
                        spriteBorderTop = Sprite.Create(texture, borderFrame, Vector2.zero);
                    }
                    var pieceInfo = new JigsawPieceInfo
                                    {
                                        centerSprite = spriteCenter,
                                        borderLeftSprite = spriteBorderLeft,
                                        borderBottomSprite = spriteBorderBottom,
                                        borderRightSprite = spriteBorderRight,
                                        borderTopSprite = spriteBorderTop
                                    };
                    pieceInfoList.Add(pieceInfo);
                }
            }

            var patternInfo = new JigsawPatternInfo
                              {
                                  sourceSprite = spritePicture,
                                  pieceInfos = pieceInfoList
                              };
            return patternInfo;
        }
    }

    public class JigsawPieceInfo
    {
        public Sprite centerSprite;
        public Sprite borderLeftSprite;
        public Sprite borderBottomSprite;
        public Sprite borderRightSprite;
        public Sprite borderTopSprite;
    }
}
