/*
 * Declares exception types named for version, Google sign-in, network, retry, request and response
 * failures, so callers can tell failures apart by type. Each class adds no members. Each derives
 * directly from System.Exception and offers the three usual constructors. A catch of one type
 * therefore never catches another, while a catch of Exception catches all of them.
 */
using System;

namespace Valderix.Exceptions
{
    public class ForceUpgradeException : System.Exception
    {
        /// <summary>
        /// The parameterless form leaves the message to System.Exception's default.
        /// </summary>
        public ForceUpgradeException() : base() { }
        public ForceUpgradeException(string message) : base(message) { }
        /// <summary>
        /// Passing inner keeps the underlying error in InnerException, so wrapping does not lose
        /// its cause or stack trace.
        /// </summary>
        public ForceUpgradeException(string message, Exception inner) : base(message, inner) { }
    }

    public class VersionNotCorrectException : System.Exception 
    {
        public VersionNotCorrectException() : base() { }
        public VersionNotCorrectException(string message) : base(message) { }
        public VersionNotCorrectException(string message, Exception inner) : base (message, inner) { }
    }

    public class QTypeNotSupportedException : System.Exception
    {
        public QTypeNotSupportedException() : base() { }
        public QTypeNotSupportedException(string message) : base(message) { }
        public QTypeNotSupportedException(string message, Exception inner) : base(message, inner) { }
	}

    public class GoogleAuthCodeFailedException : System.Exception
    {
        public GoogleAuthCodeFailedException() : base() { }
        public GoogleAuthCodeFailedException(string message) : base(message) { }
        public GoogleAuthCodeFailedException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// The Google types share no base other than System.Exception. Handling every Google failure
    /// together takes one catch per type or an exception filter.
    /// </summary>
    public class GoogleAuthenticateFailedException : System.Exception
    {
        public GoogleAuthenticateFailedException() : base() { }
        public GoogleAuthenticateFailedException(string message) : base(message) { }
        public GoogleAuthenticateFailedException(string message, Exception inner) : base(message, inner) { }
    }

    public class GoogleIdNotCorrectException : System.Exception
    {
        public GoogleIdNotCorrectException() : base() { }
        public GoogleIdNotCorrectException(string message) : base(message) { }
        public GoogleIdNotCorrectException(string message, Exception inner) : base(message, inner) { }
    }

    public class GoogleIdTokenFailedException : System.Exception
    {
        public GoogleIdTokenFailedException() : base() { }
        public GoogleIdTokenFailedException(string message) : base(message) { }
        public GoogleIdTokenFailedException(string message, Exception inner) : base(message, inner) { }
    }

    public class GoogleUserNotAuthenticatedException : System.Exception
    {
        public GoogleUserNotAuthenticatedException() : base() { }
        public GoogleUserNotAuthenticatedException(string message) : base(message) { }
        public GoogleUserNotAuthenticatedException(string message, Exception inner) : base(message, inner) { }
    }

    public class NoNetworkException : System.Exception
    {
        public NoNetworkException() : base() { }
        public NoNetworkException(string message) : base(message) { }
        public NoNetworkException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Like every type here, it carries no data of its own. Only the message and inner exception
    /// describe the failure.
    /// </summary>
    public class MaxRetryReachedException : System.Exception
    {
        public MaxRetryReachedException() : base() { }
        public MaxRetryReachedException(string message) : base(message) { }
        public MaxRetryReachedException(string message, Exception inner) : base(message, inner) { }
    }

    public class NotCurrentUserResponseException : System.Exception
    {
        public NotCurrentUserResponseException() : base() { }
        public NotCurrentUserResponseException(string message) : base(message) { }
        public NotCurrentUserResponseException(string message, Exception inner) : base(message, inner) { }
    }

    public class RequestFailedException : System.Exception
    {
        public RequestFailedException() : base() { }
        public RequestFailedException(string message) : base(message) { }
        public RequestFailedException(string message, Exception inner) : base(message, inner) { }
    }

    public class RequestOverloadedException : System.Exception
    {
        public RequestOverloadedException() : base() { }
        public RequestOverloadedException(string message) : base(message) { }
        public RequestOverloadedException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// This type and ResponseNotCorrectException are unrelated, so a catch for one does not handle
    /// the other.
    /// </summary>
    public class ResponseHasErrorException : System.Exception
    {
        public ResponseHasErrorException() : base() { }
        public ResponseHasErrorException(string message) : base(message) { }
        public ResponseHasErrorException(string message, Exception inner) : base(message, inner) { }
    }

    public class ResponseNotCorrectException : System.Exception
    {
        public ResponseNotCorrectException() : base() { }
        public ResponseNotCorrectException(string message) : base(message) { }
        public ResponseNotCorrectException(string message, Exception inner) : base(message, inner) { }
    }
}
