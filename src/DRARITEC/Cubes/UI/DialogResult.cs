/*
 * The four results a dialog can return: yes, no, ok or cancel.
 */
namespace DRARITEC.Cubes.UI
{
    public enum DialogResult
    {
        Yes,
        No,
        Ok,
        Cancel
    }
}
