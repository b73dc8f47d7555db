/*
 * Declares a Constants class that has no members.
 */
namespace Utilities
{
    public class Constants
    {
    }
}
