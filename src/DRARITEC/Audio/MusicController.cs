/*
 * Background music: switches the MasterAudio playlist to the one named (Day, Night, Preset).
 */
using DarkTonic.MasterAudio;
using UnityDI.SceneObjectBinding;

namespace DRARITEC.Audio
{
    public class MusicController : SceneObject
    {
        public void PlaylistSwitched(string playlistName)
        {
            MasterAudio.ChangePlaylistByName(playlistName);
        }
    }
}
