/*
 * Logging home that the UI scripts import and alias; it holds no members.
 */
namespace Utilities.Log
{
    public static class Log
    {
    }
}
