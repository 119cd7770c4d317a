/*
 * Turns a texture into a jigsaw pattern: it crops the largest centered square as the full picture,
 * then cuts that square into half-size piece sprites, adding narrow border sprites that reach past
 * a piece's edge into the texture next to it. Each piece's sprites go into a JigsawPieceInfo,
 * listed row by row, and JigsawGamePanel gives list entry k to the piece whose no is k.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class JigsawPatternInfo
    {
        public Sprite sourceSprite;
        public List<JigsawPieceInfo> pieceInfos;

        public static JigsawPatternInfo Create(Texture2D texture)
        {
            // 1. Clip 
            var width = texture.width;
            var height = texture.height;
            var size = Mathf.Min(width, height);
            // Center square crop; for 800x600, size is 600 and the rect starts at x 100, y 0.
            var clipRect = new Rect((width - size) * 0.5f, (height - size) * 0.5f, size, size);
            // Sprite rects are in texture pixels with y growing upward from the bottom edge, and
            // pivot Vector2.zero puts each sprite's pivot at its bottom-left corner.
            var spritePicture = Sprite.Create(texture, clipRect, Vector2.zero);

            // 2. piece info dict
            var pieceSize = size * 0.5f;
            // Border strip depth is 28% of a piece edge; for size 600, pieces are 300 and strips 84.
            var borderSize = pieceSize * JigsawDefine.PieceBorderRatio;
            var pieceInfoList = new List<JigsawPieceInfo>();
            // Row i steps in y from the bottom of the crop and column j steps in x, and pieces are
            // appended row by row.
            for (var i = 0; i < JigsawDefine.SourceRow; ++i)
            {
                for (var j = 0; j < JigsawDefine.SourceColumn; ++j)
                {
                    // For an 800x600 texture, piece i 0, j 1 has frame x 400, y 0, size 300, and
                    // its left strip covers x 316 to 400.
                    var pieceFrame = new Rect(clipRect.x + j * pieceSize, clipRect.y + i * pieceSize, pieceSize, pieceSize);
                    var spriteCenter = Sprite.Create(texture, pieceFrame, Vector2.zero);
                    Sprite spriteBorderLeft = null;
                    // Left and bottom strips exist only past the first column or row, right and
                    // top strips only in the first column or row; any other side stays null.
                    if (j > 0)
                    {
                        var borderFrame = new Rect(pieceFrame.x - borderSize, pieceFrame.y, borderSize, pieceFrame.height);
                        spriteBorderLeft = Sprite.Create(texture, borderFrame, Vector2.zero);
                    }
                    Sprite spriteBorderBottom = null;
                    if (i > 0)
                    {
                        var borderFrame = new Rect(pieceFrame.x, pieceFrame.y - borderSize, pieceFrame.width, borderSize);
                        spriteBorderBottom = Sprite.Create(texture, borderFrame, Vector2.zero);
                    }
                    Sprite spriteBorderRight = null;
                    if (j < 1)
                    {
                        var borderFrame = new Rect(pieceFrame.x + pieceFrame.width, pieceFrame.y, borderSize, pieceFrame.height);
                        spriteBorderRight = Sprite.Create(texture, borderFrame, Vector2.zero);
                    }
                    Sprite spriteBorderTop = null;
                    if (i < 1)
                    {
                        var borderFrame = new Rect(pieceFrame.x, pieceFrame.y + pieceFrame.height, pieceFrame.width, borderSize);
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

            return new JigsawPatternInfo
                   {
                       sourceSprite = spritePicture,
                       pieceInfos = pieceInfoList
                   };
        }
    }

    /// <summary>
    /// Sprites for one piece; a null border sprite means that side has no strip.
    /// </summary>
    public class JigsawPieceInfo
    {
        public Sprite centerSprite;
        public Sprite borderLeftSprite;
        public Sprite borderBottomSprite;
        public Sprite borderRightSprite;
        public Sprite borderTopSprite;
    }
}
