/*
 * Passes ValderixRequests through a capped map of pending requests. DoQuery admits a request, runs
 * the request's own DoQuery and drops the request from the map once it settles, passing the
 * outcome to a new promise. On a network failure NetworkUtil gets a callback that reruns the whole
 * DoQuery.
 */
using System.Collections.Generic;
using RSG;
using System;
using UnityEngine;
using System.Net.Sockets;
using Valderix.Exceptions;

public class RequestManager : Singleton<RequestManager>
{
  const int MAX_REQUEST_NUM = 10;
  Dictionary<int, ValderixRequest> _requestMap = new Dictionary<int, ValderixRequest>();

	public RequestManager () {

	}

  public IPromise<ServerResponse> DoQuery(ValderixRequest request) {
    return new Promise<ServerResponse>((resolved, rejected) => {
      if (tryPendingRequest(request)) {
        request.DoQuery().
          Then((ServerResponse response) => {
            removeRequest(request);
            resolved(response);
          }).
          Catch((Exception err) => {
            // The request is removed before any retry, so the rerun DoQuery can add the same
            // requestId again.
            removeRequest(request);
            if (err is NoNetworkException || err is SocketException) {
              NetworkUtil.Instance.CheckNetworkQuery(() => DoQuery(request)).
                Then((ServerResponse serverResponse) => {
                resolved(serverResponse);
              }).
                Catch((Exception e) => {
                rejected(e);
              });
            }
            else
              rejected(err);
          });
      } else {
        rejected(new Valderix.Exceptions.RequestOverloadedException());
      }
    });
  }

  bool tryPendingRequest(ValderixRequest request) {
    // The test uses >, so with 10 requests pending an 11th is still admitted, and only a 12th is
    // refused.
    if (_requestMap.Count > MAX_REQUEST_NUM)
      return false;
    
    // requestId must be unique among pending requests, because Dictionary.Add throws on a
    // duplicate key.
    _requestMap.Add(request.requestId, request);
    return true;
  }

  void removeRequest(ValderixRequest request) {
    _requestMap.Remove(request.requestId);
  }
}
