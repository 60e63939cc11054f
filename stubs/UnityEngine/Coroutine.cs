// Stand-in for UnityEngine (outside code): a running coroutine. It steps its IEnumerator and
// waits on what that yields: null (next frame), WaitForSeconds (game time), WaitForEndOfFrame,
// another IEnumerator (run nested), Coroutine (until it ends), or an AsyncOperation or WWW
// (until done).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Other, Poll }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

        internal bool done;
        internal Wait wait;
        int waitFrame;
        float resumeTime;
        internal Coroutine awaited;
        Func<bool> polled;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
        }

        /// <summary>Whether the thing it waits on is over, in the after-Update pass.</summary>
        internal bool ReadyAfterUpdate()
        {
            switch (wait)
            {
                case Wait.NextFrame: return Time.frameCount > waitFrame;
                case Wait.Seconds: return Time.frameCount > waitFrame && Time.time >= resumeTime;
                case Wait.Other: return awaited.done;
                case Wait.Poll: return polled();
                default: return false;
            }
        }

        /// <summary>Runs the routine to its next yield. Ends it on an exception (logged) or when
        /// the owner is gone.</summary>
        internal void Step()
        {
            while (!done)
            {
                if (owner == null || !owner.gameObject.activeInHierarchy)
                {
                    Stop();
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) { return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        EngineLoop.ResumeWaitersOf(this);
                    }
                    continue;
                }
                object current = top.Current;
                waitFrame = Time.frameCount;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                if (current is Coroutine)
                {
                    awaited = (Coroutine)current;
                    if (awaited.done) { continue; }
                    wait = Wait.Other;
                    return;
                }
                if (current is WaitForSeconds)
                {
                    wait = Wait.Seconds;
                    resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                    return;
                }
                if (current is AsyncOperation || current is WWW)
                {
                    var operation = current as AsyncOperation;
                    var download = current as WWW;
                    polled = operation != null ? (Func<bool>)(() => operation.isDone) : () => download.isDone;
                    wait = Wait.Poll;
                    return;
                }
                // Anything else, WaitForFixedUpdate included, resumes on a later frame here, while
                // Unity resumes after the next physics step for WaitForFixedUpdate.
                wait = current is WaitForEndOfFrame ? Wait.EndOfFrame : Wait.NextFrame;
                return;
            }
        }
    }
}
