// Stand-in for the host: UnityEngine's Animator, as far as the plugins use it.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string CurrentState;

        public void Play(string stateName) => CurrentState = stateName;
    }
}
