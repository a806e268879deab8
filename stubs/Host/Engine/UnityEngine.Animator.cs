// Stand-in for the host: minimal types of other namespaces that this folder's types need and that
// were not stood in for yet (UnityEngine's Animator).
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string CurrentState;

        public void Play(string stateName) => CurrentState = stateName;
    }
}
