// Stand-in for Unity's UnityEngine.Input: the pointer state is whatever the host sets.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }   // setter: stand-in only (the host moves the pointer)
    }
}
