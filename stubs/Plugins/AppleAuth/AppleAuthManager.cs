// Stand-in for Sign in with Apple: the user comes from APPLE_USER and APPLE_NICKNAME; answers arrive through Update().
using System;
using System.Collections.Generic;
using AppleAuth.Enums;
using AppleAuth.Interfaces;
using AppleAuth.Native;
using UnityEngine;

namespace AppleAuth
{
    public class AppleAuthManager
    {
        readonly Queue<Action> answers = new Queue<Action>();
        Action<string> credentialsRevoked;

        public static bool IsCurrentPlatformSupported => Application.platform == RuntimePlatform.IPhonePlayer;

        /// <summary>
        /// The deserializer is ignored here; the real plugin uses it to read the payloads sent back
        /// by the native side.
        /// </summary>
        public AppleAuthManager(PayloadDeserializer payloadDeserializer) { }

        /// <summary>
        /// The login options are ignored here, unlike the real plugin, which asks Apple for the
        /// name or email they request.
        /// </summary>
        public void LoginWithAppleId(AppleAuthLoginArgs loginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback) =>
            SignIn(successCallback, errorCallback);

        public void QuickLogin(AppleAuthQuickLoginArgs quickLoginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback) =>
            SignIn(successCallback, errorCallback);

        /// <summary>Authorized for the user named by APPLE_USER, NotFound for any other.</summary>
        public void GetCredentialState(string userId, Action<CredentialState> successCallback, Action<IAppleError> errorCallback)
        {
            var state = userId == Environment.GetEnvironmentVariable("APPLE_USER") ? CredentialState.Authorized : CredentialState.NotFound;
            answers.Enqueue(() => successCallback(state));
        }

        /// <summary>
        /// Kept but never called in this stub; the real plugin calls it when Apple reports the
        /// credentials revoked.
        /// </summary>
        public void SetCredentialsRevokedCallback(Action<string> credentialsRevokedCallback) => credentialsRevoked = credentialsRevokedCallback;

        public void Update()
        {
            while (answers.Count > 0) answers.Dequeue()();
        }

        /// <summary>Without APPLE_USER the person did not sign in: a cancelled error.</summary>
        void SignIn(Action<ICredential> successCallback, Action<IAppleError> errorCallback)
        {
            var user = Environment.GetEnvironmentVariable("APPLE_USER");
            var nickname = Environment.GetEnvironmentVariable("APPLE_NICKNAME");
            if (string.IsNullOrEmpty(user))
                answers.Enqueue(() => errorCallback(new AppleError(AuthorizationErrorCode.Canceled)));
            else
                answers.Enqueue(() => successCallback(new AppleIDCredential(user, string.IsNullOrEmpty(nickname) ? null : new PersonName(nickname))));
        }

        sealed class AppleIDCredential : IAppleIDCredential
        {
            public AppleIDCredential(string user, IPersonName fullName)
            {
                User = user;
                FullName = fullName;
            }

            public string User { get; }
            public IPersonName FullName { get; }
        }

        sealed class PersonName : IPersonName
        {
            public PersonName(string nickname) { Nickname = nickname; }

            public string Nickname { get; }
        }

        sealed class AppleError : IAppleError
        {
            public AppleError(AuthorizationErrorCode code) { Code = (int)code; }

            public int Code { get; }

            public override string ToString() => "AppleError " + Code;
        }
    }

    public class AppleAuthLoginArgs
    {
        public readonly LoginOptions Options;

        public AppleAuthLoginArgs(LoginOptions options) { Options = options; }
    }

    public class AppleAuthQuickLoginArgs { }
}

namespace AppleAuth.Native
{
    public class PayloadDeserializer { }
}

namespace AppleAuth.Enums
{
    [Flags]
    public enum LoginOptions { None = 0, IncludeFullName = 1, IncludeEmail = 2 }

    public enum CredentialState { Revoked = 0, Authorized = 1, NotFound = 2 }

    public enum AuthorizationErrorCode { Canceled = 1001 }
}

namespace AppleAuth.Interfaces
{
    public interface ICredential
    {
        string User { get; }
    }

    public interface IAppleIDCredential : ICredential
    {
        IPersonName FullName { get; }
    }

    public interface IPersonName
    {
        string Nickname { get; }
    }

    public interface IAppleError
    {
        int Code { get; }
    }
}

namespace AppleAuth.Extensions
{
    public static class AppleErrorExtensions
    {
        public static Enums.AuthorizationErrorCode GetAuthorizationErrorCode(this Interfaces.IAppleError error) =>
            (Enums.AuthorizationErrorCode)error.Code;
    }
}
