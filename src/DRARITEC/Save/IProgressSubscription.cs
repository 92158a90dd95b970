/*
 * Contract with a single SetSubscription call on saved progress.
 */
namespace DRARITEC.Save
{
    public interface IProgressSubscription
    {
        void SetSubscription();
    }
}
