// Stand-in for UnityEngine.CustomYieldInstruction: a yielded object the coroutine runner waits on while keepWaiting is true.
namespace UnityEngine
{
    public abstract partial class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
}
