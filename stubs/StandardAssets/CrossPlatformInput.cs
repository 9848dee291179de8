// Stand-in for the Standard Assets cross-platform input: the car scripts import the namespace and
// call nothing of it. A namespace lives in a built library only through a type, hence this one.
namespace UnityStandardAssets.CrossPlatformInput
{
    internal static class Namespace
    {
    }
}
