/*
 * Sends an authenticated POST through BestHTTP and exposes the outcome as an RSG promise of
 * ServerResponse. DoQuery races the send against a timer; a timeout goes to handleTimeout, which
 * runs the before-retry hook and calls DoQuery again until the retry budget is spent, while any
 * other failure rejects at once. Every attempt's duration and outcome are logged to analytics.
 * Parsed responses land in the shared _response field, which the outer promise resolves with, and
 * _currentState moves from CREATED to WAITING, then RESPONDED or TIMEOUT.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RSG;
using BestHTTP;
using Valderix.Exceptions;
public class ValderixRequest
{
  private const string HEADER_AUTH_TOKEN = "authenticate_token";
  private const int DEFAULT_MAX_RETRY_COUNT = 3;
  private const float DEFAULT_TIMEOUT_SECOND = 10;
  /// <summary>
  /// Shared by all instances and post-incremented, so the first request gets id 0.
  /// </summary>
  private static int newRequestId;
  private int _requestId;
  private string _requestName;
  /// <summary>
  /// Captured at construction; when _checkUser is set, a response fails if the current user's
  /// account no longer matches this one.
  /// </summary>
  private User _requestUser;
  private bool _isAPIRequest = true;
  private string _requestUrl = string.Empty;
  private int _maxRetryCount;
  private float _timeoutSecond;
  /// <summary>
  /// Set from the needAccessToken constructor argument.
  /// </summary>
  private bool _checkUser;

  private BeforeRetry _beforeRetryHook;

  private REQUEST_STATE _currentState;
  /// <summary>
  /// Counts retries across the nested DoQuery calls, so with the default of 3 a request is sent up
  /// to 4 times, about 40 seconds of timeouts at the default 10 seconds each.
  /// </summary>
  private int _retryCount;
  private float _responseTime;
  private WWWForm _requestForm;

  /// <summary>
  /// On a retry the outer promise resolves with the value set by the last attempt.
  /// </summary>
  private ServerResponse _response;

  public ValderixRequest(
    string url,
    Dictionary<string,string> parameters = null,
    bool needAccessToken = true,
    float timeout = DEFAULT_TIMEOUT_SECOND,
    int retries = DEFAULT_MAX_RETRY_COUNT,
    bool isAPIRequest = true,
    BeforeRetry beforeRetry = null
  )
  {
    _isAPIRequest = isAPIRequest;
    initRequestIdentity(url);
    setRequestConfig(timeout,needAccessToken,retries);
    initRequestStatus();
    setRequestData(url,parameters);
    setRequestHooks(beforeRetry);
  }
  public int requestId
  {
    get
    {
      return _requestId;
    }
  }
  public string requestUrl
  {
    get
    {
      return _requestUrl;
    }
    set
    {
      _requestUrl = value;
    }
  }

  protected REQUEST_STATE getRequestState()
  {
    return _currentState;
  }
	
  private void setState(REQUEST_STATE state)
  {
    _currentState = state;
  }

  private void initRequestIdentity(string url)
  {
    _requestId = getReqestId ();
    _requestName = getRequestName (url);
    _requestUser = getRequestUser();
  }

  private int getReqestId()
  {
    return newRequestId++;
  }

  private string getRequestName(string url)
  {
    return UrlUtil.GetUrlName(url,_isAPIRequest);
  }

  private User getRequestUser()
  {
    return UserManager.Instance.CurrentUser();
  }

  private void setRequestConfig(float timeoutSecond, bool checkUser, int maxRetryCount)
  {
    _timeoutSecond = timeoutSecond;
    _checkUser = checkUser;
    _maxRetryCount = maxRetryCount;
  }

  private void initRequestStatus()
  {
    setState(REQUEST_STATE.CREATED);
    _retryCount = 0;
    _responseTime = 0;
  }

  private void setRequestData(string url,Dictionary<string,string> parameters)
  {
    _requestUrl = url;
    _requestForm = new WWWForm();
    // The form field keeps the token as it was at construction, while sendRequest reads it again
    // for the header on every attempt.
    _requestForm.AddField(HEADER_AUTH_TOKEN, PreferenceManager.AccessToken);

    if (parameters != null)
    {
      foreach (var param in parameters)
      {
        _requestForm.AddField(param.Key, param.Value);
      }
    }
  }

  private void setRequestHooks(BeforeRetry beforeRetryHook)
  {
    // Without a hook, retries go ahead at once through an already resolved promise.
    _beforeRetryHook = beforeRetryHook ?? (request => Promise.Resolved());
  }

  public IPromise<ServerResponse> DoQuery()
  {
    var promise = new Promise<ServerResponse>((resolved,rejected) => {
      var promiseRace = countTime(Promise.Race(
        sendRequest(),
        startTimeoutTimer()
      ));
      promiseRace.Then(()=>{
        resolved(_response);
      }).Catch(err => {
        // Only a timeout becomes a retry; any other error, including one from the retried query,
        // rejects the returned promise.
        handleException(err).Then(()=>{
          resolved(_response);
        }).Catch((Exception e)=>{
          rejected(e);
        });
      });
    });
    return promise;
  }

  private IPromise sendRequest()
  {
    var promise = new Promise((resolved,rejected) => {
      OnRequestFinishedDelegate onRequestFinishedDelegate = delegate(HTTPRequest request,HTTPResponse response) {
        try {
          parseResponse(response);
          resolved();
        } catch (Exception e) {
          rejected(e);
        }
      };
      var req = new HTTPRequest(new Uri(_requestUrl),HTTPMethods.Post,onRequestFinishedDelegate);
      req.AddHeader(HEADER_AUTH_TOKEN,PreferenceManager.AccessToken);
      req.SetFields(_requestForm);
      setState(REQUEST_STATE.WAITING);
      req.Send();
    });
    return promise;
  }


  private IPromise startTimeoutTimer()
  {
    return TimerUtil.Instance.WaitFor(_timeoutSecond).Then(() => {
      // Thrown inside Then, this rejects the timer's promise, so the race fails with a
      // TimeoutException unless the response arrived first.
      throw new TimeoutException();
    });
  }

  /// <summary>
  /// Time.time is Unity scene time in seconds; errors are rethrown after logging so the race result
  /// still reaches DoQuery.
  /// </summary>
  private IPromise countTime(IPromise promise)
  {
    var startTime = Time.time;

    return promise.Then(() => {
      _responseTime = Time.time - startTime;
      logRequest();
    }).Catch(err => {
      _responseTime = Time.time - startTime;
      logRequest(err);
      throw err;
    });
  }

  private void parseResponse(HTTPResponse response)
  {
    if (response == null)
    {
      throw new RequestFailedException(I2.Loc.ScriptLocalization.Get("Request/Failed", false));
    }
    // Runs before the body is parsed, so a user switch during the request fails it even if the
    // server answered correctly.
    if (_checkUser && !isCurrentUserRequest(_requestUser))
    {
      throw new NotCurrentUserResponseException("Not current user's request.");
    }

    if (_isAPIRequest)
    {
      _response = new ServerResponse(response.DataAsText);

      if (_response.Status == null) {
        throw new ResponseNotCorrectException("Not correct server response.");
      }
      if (_response.HasError)
      {
        throw new ResponseHasErrorException(_response.ErrorMessage);
      }
    }
    else
    {
      var trimmedText = response.DataAsText.Trim().Replace(Environment.NewLine,string.Empty);
      var text = response.DataAsText;
      // Bodies that are not JSON objects or arrays become a JSON string, quotes, backslashes and
      // line breaks escaped.
      if(!trimmedText.StartsWith("{") && !trimmedText.StartsWith("["))
      {
        text = Facebook.MiniJSON.Json.Serialize(response.DataAsText);
      }
      // Non-API bodies become the data of an ok envelope, so a plain body hello becomes
      // {"status":"ok", "data":"hello"} and ServerResponse reads both kinds alike.
      var responseJson = "{\"status\":\"ok\", \"data\":"+text+"}";
      _response = new ServerResponse(responseJson);
    }
    setState(REQUEST_STATE.RESPONDED);
  }

  private bool isCurrentUserRequest(User requestUser)
  {
    var currentUser = UserManager.Instance.CurrentUser();
    if (currentUser == null || requestUser == null)
    {
      return false;
    }
    return requestUser.account == currentUser.account;
  }

  private IPromise handleException(Exception e)
  {
    if (e is TimeoutException) {
      return handleTimeout();
    } else {
      return Promise.Rejected(e);
    }
  }

  private IPromise handleTimeout()
  {
    setState(REQUEST_STATE.TIMEOUT);

    var promise = new Promise((resolved,rejected) => {
      // Checked before incrementing; with retries set to 0 the first timeout rejects at once.
      if (_retryCount >= _maxRetryCount)
      {
        rejected(new MaxRetryReachedException(I2.Loc.ScriptLocalization.Get("Request/Timeout", false)));
        return;
      }
      _retryCount ++;
      _beforeRetryHook(this).Then(()=>{
        return DoQuery();
      }).Then(response => {
        resolved();
      }).Catch(err => {
        rejected(err);
      });
    });

    return promise;
  }

  private void logRequest(Exception err = null)
  {
    // Seconds become whole milliseconds, for example 1.2345 seconds logs as 1234.
    long responseTime = (long) (1000 * _responseTime);
    string errLabel;
    // A server-side error is labelled with the error code from the parsed response.
    if (err == null)
      errLabel = "Success";
    else if (err is ResponseNotCorrectException)
      errLabel = "Error:NotCorrectResponse";
    else if (err is NotCurrentUserResponseException)
      errLabel = "Error:NotCurrentUserResponse";
    else if (err is ResponseHasErrorException)
      errLabel = "Error:" + _response.ErrorCode;
    else if (err is TimeoutException)
      errLabel = "Error:Timeout";
    else
      errLabel = "Error:RequestException";
    Singleton<AnalyticsManager>.Instance.Log(new AnalyticsTiming("Request", responseTime, _requestName, errLabel));
  }

  /// <summary>
  /// Runs before each retry; the retry waits for the returned promise, and a rejection ends the
  /// query with that error.
  /// </summary>
  public delegate IPromise BeforeRetry(ValderixRequest request);

  protected enum REQUEST_STATE
  {
    CREATED,
    WAITING,
    RESPONDED,
    TIMEOUT
  }
}
