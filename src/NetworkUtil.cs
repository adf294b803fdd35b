/*
 * Checks connectivity by testing device reachability and then running a ping that blocks for up to
 * two seconds. On failure it shows an error modal and retries once the user dismisses it. Three
 * callers use the check: a periodic loop, CheckNetworkBeforeAction, which queues callbacks and
 * runs them after the next successful check, and CheckNetworkQuery, which runs a server query only
 * once a check passes. Each retry starts from a modal's close callback and waits one second, so a
 * failing network keeps prompting until it recovers.
 */
using UnityEngine;
using RSG;
using Valderix;
using Valderix.Exceptions;
using UnityEngine.Events;
using I2.Loc;
using Valderix.AnalyticsEvents;
using System.Collections.Generic;
using System.Threading;

public class NetworkUtil : Singleton<NetworkUtil> {

    private const string PING_ADDRESS = "180.76.76.76";
    /// <summary>
    /// Seconds DoPing waits for the ping before rejecting with a timeout.
    /// </summary>
    private const float WAIT_TIME = 2.0f;
    /// <summary>
    /// Seconds between checks in the periodic loop.
    /// </summary>
    private const float CHECK_PERIOD = 30.0f;
    private const float RETRY_DELAY_TIME = 1f;


    /// <summary>
    /// Set only by StartCheckNetworkPeriodically. doCheckPeriodically does nothing while it is
    /// false, so the retry in onNetworkCheckFailed resumes the loop only after it was started.
    /// </summary>
    private bool isCheckPeriodically = false;

    /// <summary>
    /// Lets checkNetworkStatus report a failure as a resolved value, with Result set to one of the
    /// two constants and ErrorMessage taken from the rejection.
    /// </summary>
    public class NetworkCheckResult
    {
        public const int CHECK_RESULT_FAILED = 0;
        public const int CHECK_RESULT_SUCCESS = 1;
        public int Result { get; set; }
        public string ErrorMessage { get; set; }
    }
    public delegate IPromise<ServerResponse> DoQuery();
    public delegate void OnlineAction();

    /// <summary>
    /// Callbacks waiting for the next successful check; they stay queued across failures and
    /// retries.
    /// </summary>
    List<OnlineAction> onlineActions = new List<OnlineAction>();

    public void StartCheckNetworkPeriodically()
    {
        this.isCheckPeriodically = true;
        doCheckPeriodically();
    }

    public IPromise CheckNetworkAvailable()
    {
        // Only a reachable connection is pinged; NotReachable rejects at once with a localized
        // message.
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return DoPing();
            default:
                return Promise.Rejected(new NoNetworkException(ScriptLocalization.Get("NetworkUtil/InternetNotReachable", false)));
        }
    }

    // On Check Failed, Retry
    public IPromise CheckNetworkBeforeAction(OnlineAction onCheckSuccess = null)
    {
        // A null argument queues nothing but still runs the check and flushes anything already
        // queued, which is what the retry path relies on.
        if (onCheckSuccess != null)
        {
            onlineActions.Add(onCheckSuccess);
        }
        // The Catch handles failure, so the returned promise resolves even when the check fails,
        // and the queued actions wait for a later retry.
        return Singleton<NetworkUtil>.Instance.CheckNetworkAvailable()
           .Then(() => {
               excuteAllOnlineAction();
           })
           .Catch(err => {
               onNetworkCheckFailed(err);
           });
    }

    void excuteAllOnlineAction()
    {
        if (onlineActions.Count > 0)
        {
            // The list is reversed in place, so the most recently queued action runs first: queue
            // A then B, and B runs before A.
            onlineActions.Reverse();
            var doneActions = new List<OnlineAction>();
            foreach(var action in onlineActions)
            {
                action.Invoke();
                // Removal waits until after the loop because a List cannot change during foreach.
                // If an action throws, the removal is never reached, every action stays queued,
                // and the error reaches onNetworkCheckFailed through the Catch above.
                doneActions.Add(action);
            }
            foreach(var action in doneActions)
            {
                onlineActions.Remove(action);
            }
        }
    }

    // check network avable query until callback success
    public IPromise<ServerResponse> CheckNetworkQuery(DoQuery doQuery)
    {
        return new Promise<ServerResponse>((resolved, rejected) => {
            // checkNetworkStatus always resolves, so a network failure never rejects here and
            // instead branches into the modal retry. Only an error from the query itself is logged
            // and rejected, without a retry.
            checkNetworkStatus().Then(checkResult => { 

                if(checkResult.Result == NetworkCheckResult.CHECK_RESULT_SUCCESS)
                {
                    doQuery().Then(serverResponse => {
                        resolved(serverResponse);
                    }).Catch(err => {
                        Debug.LogError(err.Message);
                        rejected(err);
                    });
                }else
                {
                    onNetworkCheckQueryFailed(checkResult.ErrorMessage, doQuery)
                        .Then(serverResponse => {
                            resolved(serverResponse);
                        }).Catch(err => {
                            rejected(err);
                        });
                }
            });
        });
    }

    private IPromise<ServerResponse> onNetworkCheckQueryFailed(string message, DoQuery doQuery)
    {
        return new Promise<ServerResponse>((resolved, rejected) => {
            // The whole retry runs from the modal's close callback, so the promise settles only
            // after the user dismisses the error and the retried CheckNetworkQuery finishes. The
            // loading modal is hidden on both outcomes.
            Singleton<ModalFactory>.Instance.ShowError(message, delegate()
            {
                Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes, string.Empty);
                // Recursing into CheckNetworkQuery means a second failure opens another error
                // modal and waits again.
                Singleton<TimerUtil>.Instance.WaitFor(RETRY_DELAY_TIME).Then(() => {
                    return CheckNetworkQuery(doQuery);
                }).Then(serverResponse => {

                    Singleton<ModalFactory>.Instance.HideLoadingModal();
                    resolved(serverResponse);

                }).Catch(err => {
                    Singleton<ModalFactory>.Instance.HideLoadingModal();
                    rejected(err);
                });
                
            });
        });
    }

    void onNetworkCheckFailed(System.Exception err)
    {
        Singleton<AnalyticsManager>.Instance.Log(AppEvents.AppConnectNoNetwork());

        Singleton<ModalFactory>.Instance.ShowError(err.Message, delegate()
        {
            // Retry
            Singleton<TimerUtil>.Instance.WaitFor(RETRY_DELAY_TIME).Then(() =>
            {
                // With nothing queued, this resumes the periodic loop, which returns at once if
                // the loop was never started. Otherwise CheckNetworkBeforeAction reruns with no
                // new action so the queue gets flushed.
                if (onlineActions.Count == 0)
                {
                    doCheckPeriodically();
                } else
                {
                    CheckNetworkBeforeAction();
                }
                
            });
        });
    }

    private IPromise<NetworkCheckResult> checkNetworkStatus()
    {
        // Turns a rejection from CheckNetworkAvailable into a resolved result that carries the
        // message, so callers branch on Result instead of catching.
        return new Promise<NetworkCheckResult>((resolved, rejected) => {

            NetworkCheckResult checkResult = new NetworkCheckResult();

            CheckNetworkAvailable().Then(() => {
                checkResult.Result = NetworkCheckResult.CHECK_RESULT_SUCCESS;
                resolved(checkResult);
            })
            .Catch(err => {
                checkResult.Result = NetworkCheckResult.CHECK_RESULT_FAILED;
                checkResult.ErrorMessage = err.Message;
                resolved(checkResult);
            });
        });
    }

    private IPromise doCheckPeriodically()
    {
        if (isCheckPeriodically == false) return Promise.Resolved();

        // Each successful check waits CHECK_PERIOD and recurses. A failure ends this chain, and
        // the loop restarts only through the retry in onNetworkCheckFailed.
        return CheckNetworkAvailable().Then(
            () => { return Singleton<TimerUtil>.Instance.WaitFor(CHECK_PERIOD); }
        ).Then(
            () => { return doCheckPeriodically(); }
        ).Catch(err =>
        {
            onNetworkCheckFailed(err);
        });
    }

    private IPromise DoPing()
    {
        // RSG runs this resolver immediately, so the loop blocks the calling thread in 10 ms
        // sleeps for up to WAIT_TIME of real time, and it resolves as soon as the ping reports
        // done.
        return new Promise((resolved, rejected) =>
        {
            Ping ping = new Ping(PING_ADDRESS);
            float starTime = Time.realtimeSinceStartup;
            while (!ping.isDone)
            {
                if (Time.realtimeSinceStartup - starTime > WAIT_TIME)
                {
                    rejected(new NoNetworkException(ScriptLocalization.Get("NetworkUtil/Timeout", false)));
                    return;
                }
                Thread.Sleep(10);
            }

            resolved();
        });

    }
}
