/*
 * Struct named size_t holding a single 32-bit unsigned value.
 */
namespace FFmpeg.AutoGen
{
    public struct size_t
    {
        public uint value;
    }
}
