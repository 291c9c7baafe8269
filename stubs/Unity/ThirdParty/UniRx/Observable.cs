// Stand-in for UniRx's Observable.Start and ObserveOnMainThread, handed on to System.Reactive.
// Start runs the function on the thread pool and counts as work in flight (EngineLoop.BeginWork)
// until its result has been queued for the main thread; ObserveOnMainThread queues every
// notification with EngineLoop.Post, so the subscriber's handlers run in the frame loop.
using System;
using System.Threading;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Start<T>(Func<T> function)
        {
            EngineLoop.BeginWork();
            int ended = 0;
            // Finally runs after the subscriber (ObserveOnMainThread's queueing observer) got the
            // result and the completion, so the count drops only once they are queued.
            return Rx.Finally(Rx.Start(function), () =>
            {
                if (Interlocked.Exchange(ref ended, 1) == 0)
                    EngineLoop.EndWork();
            });
        }

        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return Rx.Create<T>(observer => source.Subscribe(
                x => EngineLoop.Post(() => observer.OnNext(x)),
                ex => EngineLoop.Post(() => observer.OnError(ex)),
                () => EngineLoop.Post(observer.OnCompleted)));
        }
    }
}
