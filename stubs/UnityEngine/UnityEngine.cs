// Stand-in for the Unity engine (UnityEngine.dll, Unity 3.5/4.x API): not Unity itself, only the types and
// members that the game's files call, with the behaviour that the game's code relies on to run.
namespace UnityEngine
{
	public class Object
	{
	}
}
