// Stand-in for the Unity engine: see README.md. Filled from what the game's code calls.
namespace UnityEngine
{
}
