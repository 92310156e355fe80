// Imported by GameDataManager; it holds no types.
namespace VectorUtils
{
}
