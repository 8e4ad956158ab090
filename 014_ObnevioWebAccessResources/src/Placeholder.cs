/*
 * Declares an empty public class that has no members or behaviour.
 */
namespace Obnevio.WebAccess.Resources
{
    public class Placeholder
    {
    }
}
