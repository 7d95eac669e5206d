// Stand-in for the Unity engine's ISerializationCallbackReceiver: a script's hooks around saving and
// loading its fields.
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
