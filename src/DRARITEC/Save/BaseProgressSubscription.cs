/*
 * Base for progress parts kept in two variants, with and without a subscription. The storage key
 * gets a fixed suffix when the subscription flag is set. Subclasses supply the base key, how to
 * reset and how to switch subscription on.
 */
namespace DRARITEC.Save
{
    /// <summary> Base class for progress parts which has subscription and not subscription  </summary>
    public abstract class BaseProgressSubscription : ProgressPart, IProgressSubscription
    {
        /// <summary> <see cref="Key"/>Shows if the instance has subscription or not. </summary>
        protected bool _isSubscription;

        /// <summary>
        /// The flag is fixed when the part is created, and subclasses can change it later through
        /// the protected field.
        /// </summary>
        protected BaseProgressSubscription(bool isSubscription)
        {
            _isSubscription = isSubscription;
        }

        /// <summary> returns a Key without subscription flag </summary>
        protected abstract string KeyBase { get; }
        /// <summary> Returns a common Key for this progress part. </summary>
        protected override string Key
        {
            // A base key of Level becomes LevelSubscription when the flag is set, and stays Level
            // when it isn't.
            get { return _isSubscription ? KeyBase + KeySubscription : KeyBase; }
        }

        /// <summary> Suffix appended to the key when subscription is active. </summary>
        private string KeySubscription { get { return "Subscription"; } }

        /// <summary> Resets this progress part. </summary>
        protected abstract override void ResetContent();

        /// <summary> Activates subscription the for the Progress part. </summary>
        public abstract void SetSubscription();
    }
}
