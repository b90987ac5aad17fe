// Stand-in for the Vectrosity line-drawing library, not the library: the game imports the
// namespace and uses nothing from it; this type only makes the namespace exist.
namespace Vectrosity
{
    public class VectorLine
    {
    }
}
