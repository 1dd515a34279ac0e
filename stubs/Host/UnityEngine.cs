// Stand-in for the Unity engine: only the base classes that the plugin and the game's classes use.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class MonoBehaviour : Object { }

    public class ScriptableObject : Object { }
}
