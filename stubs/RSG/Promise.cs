// Stand-in for RSG C-Sharp-Promise (working replacement): the promise types and combinators the game calls.
// Callbacks run synchronously when a promise settles; settling a promise twice throws.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise<T> Then<T>(Func<IPromise<T>> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done(Action onResolved);
        void Done(Action onResolved, Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Then(Func<T, IPromise> onResolved);
        IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved);
        void Done(Action<T> onResolved, Action<Exception> onRejected);
    }

    // Shared state of both promise kinds: pending until settled once, then runs its waiting callbacks.
    public abstract class PromiseCore<T>
    {
        int state; // 0 pending, 1 resolved, 2 rejected
        T value;
        Exception error;
        List<Action> waiting = new List<Action>();

        internal bool IsPending { get { return state == 0; } }

        internal void Settle(T result, Exception e)
        {
            if (state != 0)
                throw new InvalidOperationException("Promise is already " + (state == 1 ? "resolved" : "rejected"));
            value = result;
            error = e;
            state = e == null ? 1 : 2;
            var list = waiting;
            waiting = null;
            foreach (var a in list) a();
        }

        internal void When(Action<T> ok, Action<Exception> fail)
        {
            Action run = () => { if (state == 1) ok(value); else fail(error); };
            if (state == 0) waiting.Add(run); else run();
        }

        internal static void Try(Action body, Action<Exception> reject)
        {
            try { body(); }
            catch (Exception e) { reject(e); }
        }
    }

    public class Promise : PromiseCore<bool>, IPromise
    {
        public Promise() { }

        public Promise(Action<Action, Action<Exception>> resolver)
        {
            try { resolver(Resolve, Reject); }
            catch (Exception e) { Reject(e); }
        }

        public void Resolve() { Settle(true, null); }
        public void Reject(Exception e) { Settle(false, e ?? new ArgumentNullException("e")); }

        /// <summary>
        /// Handlers run inside the call that settles the promise, so one that throws escapes from
        /// Resolve or Reject; RSG catches it and raises Promise.UnhandledException.
        /// </summary>
        public void Done(Action onResolved, Action<Exception> onRejected) { When(_ => onResolved(), onRejected); }
        /// <summary>
        /// A rejection is dropped silently here, while RSG's Done without a rejection handler
        /// raises Promise.UnhandledException.
        /// </summary>
        public void Done(Action onResolved) { Then(onResolved).Catch(_ => { }); }

        public IPromise Then(Action onResolved)
        {
            return Then(() => { onResolved(); return Resolved(); });
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var next = new Promise();
            When(_ => Try(() => onResolved().Done(next.Resolve, next.Reject), next.Reject), next.Reject);
            return next;
        }

        public IPromise<T> Then<T>(Func<IPromise<T>> onResolved)
        {
            var next = new Promise<T>();
            When(_ => Try(() => onResolved().Done(next.Resolve, next.Reject), next.Reject), next.Reject);
            return next;
        }

        // The returned promise resolves once the handler has run (rejects if the handler throws).
        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise();
            When(_ => next.Resolve(), e => Try(() => { onRejected(e); next.Resolve(); }, next.Reject));
            return next;
        }

        public static IPromise Resolved()
        {
            var p = new Promise();
            p.Resolve();
            return p;
        }

        public static IPromise Rejected(Exception e)
        {
            var p = new Promise();
            p.Reject(e);
            return p;
        }

        public static IPromise All(params IPromise[] promises) { return All((IEnumerable<IPromise>)promises); }

        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = promises.ToList();
            if (list.Count == 0) return Resolved();
            var all = new Promise();
            int left = list.Count;
            foreach (var p in list)
                p.Done(() => { if (--left == 0 && all.IsPending) all.Resolve(); },
                       e => { if (all.IsPending) all.Reject(e); });
            return all;
        }

        public static IPromise Race(params IPromise[] promises)
        {
            if (promises.Length == 0) throw new InvalidOperationException("Race needs at least one promise");
            var first = new Promise();
            foreach (var p in promises)
                p.Done(() => { if (first.IsPending) first.Resolve(); },
                       e => { if (first.IsPending) first.Reject(e); });
            return first;
        }

        public static IPromise Sequence(params Func<IPromise>[] steps) { return Sequence((IEnumerable<Func<IPromise>>)steps); }

        public static IPromise Sequence(IEnumerable<Func<IPromise>> steps)
        {
            return steps.Aggregate(Resolved(), (chain, step) => chain.Then(() => step()));
        }
    }

    public class Promise<T> : PromiseCore<T>, IPromise<T>
    {
        public Promise() { }

        public Promise(Action<Action<T>, Action<Exception>> resolver)
        {
            try { resolver(Resolve, Reject); }
            catch (Exception e) { Reject(e); }
        }

        public void Resolve(T value) { Settle(value, null); }
        public void Reject(Exception e) { Settle(default(T), e ?? new ArgumentNullException("e")); }

        /// <summary>
        /// As in Promise.Done, a throwing handler escapes into the settling call instead of
        /// reaching RSG's Promise.UnhandledException.
        /// </summary>
        public void Done(Action<T> onResolved, Action<Exception> onRejected) { When(onResolved, onRejected); }

        public IPromise Then(Action<T> onResolved)
        {
            return Then(v => { onResolved(v); return Promise.Resolved(); });
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            var next = new Promise();
            When(v => Try(() => onResolved(v).Done(next.Resolve, next.Reject), next.Reject), next.Reject);
            return next;
        }

        public IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved)
        {
            var next = new Promise<C>();
            When(v => Try(() => onResolved(v).Done(next.Resolve, next.Reject), next.Reject), next.Reject);
            return next;
        }

        public static IPromise<T> Resolved(T value)
        {
            var p = new Promise<T>();
            p.Resolve(value);
            return p;
        }

        public static IPromise<T> Rejected(Exception e)
        {
            var p = new Promise<T>();
            p.Reject(e);
            return p;
        }
    }

    public struct TimeData
    {
        public float elapsedTime;
        public float deltaTime;
        public int elapsedUpdates;
    }

    // Waits advance only when Update is called (TimerUtil calls it each frame with Time.deltaTime).
    public class PromiseTimer
    {
        class Wait
        {
            public Promise promise = new Promise();
            public Func<TimeData, bool> predicate;
            public float start;
            public TimeData data;
        }

        float now;
        readonly List<Wait> waits = new List<Wait>();

        public IPromise WaitFor(float seconds) { return WaitUntil(t => t.elapsedTime >= seconds); }
        public IPromise WaitWhile(Func<TimeData, bool> predicate) { return WaitUntil(t => !predicate(t)); }

        public IPromise WaitUntil(Func<TimeData, bool> predicate)
        {
            var w = new Wait { predicate = predicate, start = now };
            waits.Add(w);
            return w.promise;
        }

        public void Update(float deltaTime)
        {
            now += deltaTime;
            foreach (var w in waits.ToArray())
            {
                w.data.elapsedTime = now - w.start;
                w.data.deltaTime = deltaTime;
                w.data.elapsedUpdates++;
                bool done;
                try { done = w.predicate(w.data); }
                catch (Exception e)
                {
                    waits.Remove(w);
                    w.promise.Reject(e);
                    continue;
                }
                if (done)
                {
                    waits.Remove(w);
                    w.promise.Resolve();
                }
            }
        }
    }
}

namespace RSG.Promises
{
    public static class EnumerableExt
    {
        public static void Each<T>(this IEnumerable<T> source, Action<T> fn)
        {
            foreach (var item in source) fn(item);
        }
    }
}
