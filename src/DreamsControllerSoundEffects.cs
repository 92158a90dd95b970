/*
 * Plays the configured dream-opened sound each time the injected DreamsController raises
 * OnDreamShown. Subscribing in OnEnable and unsubscribing in OnDisable ties playback to this
 * component being enabled.
 */
using DRARITEC.Audio;
using DRARITEC.Cubes.Config;
using UnityDI;
using UnityDI.SceneObjectBinding;

public class DreamsControllerSoundEffects : SceneObject
{
    [Dependency]
    public ConfigSounds ConfigSounds { get; private set; }
    
    [Dependency]
    public DRARITEC.Cubes.UI.Dreams.DreamsController DreamsController { get; private set; }

    private void OnEnable()
    {
        DreamsController.OnDreamShown += OnDreamShown;
    }

    private void OnDreamShown()
    {
        ConfigSounds.DreamOpened.Play();
    }

    private void OnDisable()
    {
        DreamsController.OnDreamShown -= OnDreamShown;
    }
}
