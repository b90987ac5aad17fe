// Stand-in for the JsonFx serializer bundled with the A* Pathfinding Project, not the library:
// the game imports the namespace and uses nothing from it; this type only makes the namespace exist.
namespace Pathfinding.Serialization.JsonFx
{
    public class JsonReader
    {
    }
}
