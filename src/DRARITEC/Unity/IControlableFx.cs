/*
 * Playable effect with an IsPlaying query; Stop takes clear as false unless the caller passes it.
 */
namespace DRARITEC.Unity
{
    public interface IControlableFX
    {
        bool IsPlaying { get; }

        void Play();

        void Stop(bool clear = false);
    }
}
