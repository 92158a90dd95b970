/*
 * One item of the server's banner list: the picture and the optional video (protocol-relative URLs and
 * the file names they are cached under) and when the banner was last shown (Unix time).
 */
namespace QuaroLor
{
    internal class BannerInfo
    {
        public string Id { get; set; }
        public string ImageUrl { get; set; }
        public string ImageFilename { get; set; }
        public string VideoUrl { get; set; }
        public string VideoFilename { get; set; }
        public int ShowTimestamp { get; set; }
    }
}
