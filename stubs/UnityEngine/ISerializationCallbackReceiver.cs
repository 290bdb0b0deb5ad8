// Stand-in for Unity's UnityEngine.ISerializationCallbackReceiver: called around Instantiate's copy and JsonUtility.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
