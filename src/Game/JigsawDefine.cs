/*
 * Fixed jigsaw geometry: a 640 by 640 source is cut 2 by 2, so PieceSize works out to 320.
 */
namespace Game
{
    public static class JigsawDefine
    {
        public const float SourceWidth = 640;
        public const float SourceHeight = 640;
        public const int SourceColumn = 2;
        public const int SourceRow = 2;
        public const float PieceSize = SourceWidth / SourceColumn;

        public const float PieceBorderRatio = 0.28f;
    }
}
