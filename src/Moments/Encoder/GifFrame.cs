/*
 * Holds one frame's dimensions and its pixels as Color32 values.
 */
using UnityEngine;

namespace Moments.Encoder
{
    public class GifFrame
    {
        public int Width;
        public int Height;
        public Color32[] Data;
    }
}
