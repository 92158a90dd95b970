/*
 * A banner ready to show: the id of its BannerInfo and the path of its cached picture.
 */
namespace QuaroLor
{
    internal class Banner
    {
        public Banner(BannerInfo info)
        {
            Id = info.Id;
            ImagePath = PictureCache.GetPathByFilename(info.ImageFilename);
        }

        public string Id { get; private set; }

        public string ImagePath { get; private set; }
    }
}
