// Stand-in for the RSG promise library: a promise with no value that runs its handlers once resolved.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);

        void Done(Action onResolved);
    }

    public class Promise : IPromise
    {
        readonly List<Action> _handlers = new List<Action>();
        bool _resolved;

        public void Resolve()
        {
            _resolved = true;
            foreach (var handler in _handlers.ToArray())
                handler();
            _handlers.Clear();
        }

        /// <summary>The returned promise resolves after onResolved has run.</summary>
        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            Done(() =>
            {
                onResolved();
                next.Resolve();
            });
            return next;
        }

        public void Done(Action onResolved)
        {
            if (_resolved)
                onResolved();
            else
                _handlers.Add(onResolved);
        }
    }
}
