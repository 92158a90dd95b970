/*
 * Analytics event categories, and the key kinds describing what an event records.
 */
namespace Statistics
{
    public enum StatisticsEventType
    {
        Tutorial,
        Combination,
        Tile,
        Mission,
        Offer
    };

    public enum StatisticsEventkey
    {
        All,
        Used,
        Done,
        Show,
        Preset,
        Buy
    }
}
