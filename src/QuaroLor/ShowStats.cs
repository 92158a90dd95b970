/*
 * Per-session counters of shown banners, videos and externals, all starting at zero.
 */
namespace QuaroLor
{
    internal class ShowStats
    {
        public int BannersShown = 0;
        public int VideosShown = 0;
        public int ExternalsShown = 0;
    }
}
