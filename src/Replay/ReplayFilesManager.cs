/*
 * Declares ReplayFilesManager, a public class with no members.
 */
namespace Replay
{
    public class ReplayFilesManager
    {

    }
}
