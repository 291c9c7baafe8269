// Stand-in for UniRx's ObservableWWW: Post sends the form to the URL with HttpClient off the
// main thread and hands the answer's text to OnNext, or the failure (an exception or a
// non-success status) to OnError. The engine counts it as work in flight (EngineLoop.BeginWork)
// from the request until the subscriber's handlers have run.
using System;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using UnityEngine;

namespace UniRx
{
    public static class ObservableWWW
    {
        private static readonly HttpClient Client = new HttpClient();

        public static IObservable<string> Post(string url, WWWForm content)
        {
            return System.Reactive.Linq.Observable.Create<string>(observer =>
            {
                EngineLoop.BeginWork();
                Task.Run(async () =>
                {
                    try
                    {
                        string text;
                        try
                        {
                            using (HttpResponseMessage response = await Client.PostAsync(url, new FormUrlEncodedContent(content.Fields)))
                            {
                                text = await response.Content.ReadAsStringAsync();
                                if (!response.IsSuccessStatusCode)
                                    throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase + ": " + text);
                            }
                        }
                        catch (Exception ex)
                        {
                            observer.OnError(ex);
                            return;
                        }
                        observer.OnNext(text);
                        observer.OnCompleted();
                    }
                    catch (Exception ex)
                    {
                        // A handler threw: report it as Unity reports an exception in a script.
                        Debug.LogError(ex.ToString());
                    }
                    finally
                    {
                        EngineLoop.EndWork();
                    }
                });
                return Disposable.Empty;
            });
        }
    }
}
