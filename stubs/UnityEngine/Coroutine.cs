// Stand-in for the engine's coroutines: a routine runs at once to its first yield; null waits a
// frame, WaitForSeconds its time in scaled time, a CustomYieldInstruction (WWW) while it keeps
// waiting, another coroutine until it ends.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        object _waitingOn;
        float _resumeAt;
        int _steppedFrame = -1;

        internal void Step()
        {
            if (done || _steppedFrame == Time.frameCount) return;
            if (_waitingOn is WaitForSeconds && Time.time < _resumeAt) return;
            if (_waitingOn is CustomYieldInstruction custom && custom.keepWaiting) return;
            if (_waitingOn is Coroutine inner && !inner.done) return;
            _steppedFrame = Time.frameCount;
            if (routine == null || !routine.MoveNext())
            {
                done = true;
                EngineLoop.coroutines.Remove(this);
                return;
            }
            _waitingOn = routine.Current;
            if (_waitingOn is WaitForSeconds wait) _resumeAt = Time.time + wait.seconds;
        }
    }
}
