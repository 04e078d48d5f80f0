// Stand-in for UnityEngine.Animator and NavMeshAgent: no animation or navigation runs; they keep what the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Animator : Behaviour
    {
        Dictionary<string, object> parametersValue = new Dictionary<string, object>();
        int parametersOf;

        // A copy made by Instantiate gets its own parameters the first time it uses them.
        Dictionary<string, object> parameters
        {
            get
            {
                if (parametersOf != GetInstanceID()) { parametersValue = new Dictionary<string, object>(parametersValue); parametersOf = GetInstanceID(); }
                return parametersValue;
            }
        }

        T Get<T>(string name) { object v; return parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T); }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        // A trigger stays set (no state machine consumes it here).
        public void SetTrigger(string name) { parameters[name] = true; }
        public void Rebind() { }
    }

    public sealed partial class NavMeshAgent : Behaviour
    {
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; private set; }
        public bool isStopped { get; private set; }

        public bool SetDestination(Vector3 target) { destination = target; isStopped = false; return true; }
        public void Stop() { isStopped = true; velocity = Vector3.zero; }
    }
}
