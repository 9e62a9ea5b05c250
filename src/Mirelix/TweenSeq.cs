using System;
using System.Collections.Generic;

namespace Mirelix
{
    /// <summary>
    /// Runs steps one after another; each step starts when the one before calls its callback.
    /// </summary>
    public class TweenSeq
    {
        readonly Queue<Action<Action>> steps = new Queue<Action<Action>>();

        public void Add(Action<Action> step)
        {
            steps.Enqueue(step);
        }

        public void Start()
        {
            if (steps.Count == 0) return;
            steps.Dequeue()(Start);
        }
    }
}
