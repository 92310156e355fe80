// Stand-in for UnityEngine (placeholder until the engine's core is written).
namespace UnityEngine { public class MonoBehaviour { } }
