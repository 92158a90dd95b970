/*
 * A banner ready to show: the id of its BannerInfo and the paths of its cached picture and video.
 */
namespace QuaroLor
{
    internal class Banner
    {
        public Banner(BannerInfo info)
        {
            Id = info.Id;
            ImagePath = PictureCache.GetPathByFilename(info.ImageFilename);
            VideoPath = PictureCache.GetPathByFilename(info.VideoFilename);
        }

        public string Id { get; private set; }

        public string ImagePath { get; private set; }

        public string VideoPath { get; private set; }
    }
}
