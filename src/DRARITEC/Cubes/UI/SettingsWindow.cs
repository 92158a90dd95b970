/*
 * The settings window, opened from the menu once the parental gate is passed.
 */
namespace DRARITEC.Cubes.UI
{
    public class SettingsWindow : Window
    {
    }
}
