/*
 * Wraps Firebase email/password authentication in callback-style calls for account creation,
 * sign-in, password-reset emails and sign-out. Each method starts a one-shot 60-second timer and
 * then runs the Firebase call. It turns the outcome or exception into an AuthResult, plus a detail
 * string where one is passed: the user id, the username, an error-type name or an exception
 * message. The async methods return void, so callers learn the outcome only through the callback.
 */
using System;
using Plugin.FirebaseAuth;
using Xamarin.Forms;

namespace TorvoVik.Data
{
    public static class DXAuth
    {
        /// <summary>
        /// Seconds each operation may take before the timer reports ErrorTimeout.
        /// </summary>
        const int Timeout = 60;

        public static async void CreateAccount(string username, string password, Action<AuthResult, string> callback)
        {
            var result = AuthResult.Unknown;
            string resultStr = null;
            try
            {
                // Returning false makes the timer fire once. It reads result only when it fires,
                // so any outcome set before then, success or error, means no timeout is reported.
                Device.StartTimer(TimeSpan.FromSeconds(Timeout), () =>
                {
                    if (result == AuthResult.Unknown)
                        callback(AuthResult.ErrorTimeout, resultStr);
                    return false;
                });

                var user = (await CrossFirebaseAuth.Current.Instance.CreateUserWithEmailAndPasswordAsync(username, password))
                    .User;

                if (user == null)
                {
                    result = AuthResult.ErrorUnknown;
                }
                else
                {
                    // The verification email request is started but not awaited before Success is
                    // recorded.
                    VerifyEmail(user);
                    result = AuthResult.Success;
                    resultStr = user.Uid;
                }
            }
            catch (FirebaseAuthException firebaseEx)
            {
                // An address already registered gives ErrorExists with the username as detail.
                // Every other Firebase error gives ErrorUnknown with the error-type name.
                if (firebaseEx.ErrorType == ErrorType.ERROR_EMAIL_ALREADY_IN_USE)
                {
                    result = AuthResult.ErrorExists;
                    resultStr = username;
                }
                else
                {
                    result = AuthResult.ErrorUnknown;
                    resultStr = firebaseEx.ErrorType.ToString();
                }
            }
            catch (Exception e)
            {
                result = AuthResult.ErrorUnknown;
                resultStr = e.Message;
            }
            callback(result, resultStr);
        }

        public static void VerifyEmail(IUser user)
        {
            user.SendEmailVerificationAsync();
        }

        public static async void Login(string username, string password, Action<AuthResult, string, IUser> callback)
        {
            var result = AuthResult.Unknown;
            string resultStr = null;
            IUser user = null;
            try
            {
                Device.StartTimer(TimeSpan.FromSeconds(Timeout), () =>
                {
                    if (result == AuthResult.Unknown)
                        callback(AuthResult.ErrorTimeout, resultStr, null);
                    return false;
                });

                user = (await CrossFirebaseAuth.Current.Instance.SignInWithEmailAndPasswordAsync(username, password))
                    .User;

                if (user == null)
                {
                    result = AuthResult.ErrorUnknown;
                }
                else
                {
                    result = AuthResult.Success;
                    resultStr = user.Uid;
                }
            }
            catch (FirebaseAuthException firebaseEx)
            {
                // An unknown user and a wrong password each get their own result, with the
                // username as detail. Other Firebase errors pass on the error-type name.
                switch (firebaseEx.ErrorType)
                {
                    case ErrorType.ERROR_USER_NOT_FOUND:
                        result = AuthResult.ErrorNotFound;
                        resultStr = username;
                        break;
                    case ErrorType.ERROR_WRONG_PASSWORD:
                        result = AuthResult.ErrorPassword;
                        resultStr = username;
                        break;
                    default:
                        result = AuthResult.ErrorUnknown;
                        resultStr = firebaseEx.ErrorType.ToString();
                        break;
                }
            }
            catch (Exception e)
            {
                result = AuthResult.ErrorUnknown;
                resultStr = e.Message;
            }
            // user stays null unless sign-in returned one, so the failure paths hand the callback
            // a null user.
            callback(result, resultStr, user);
        }

        public static async void ResetPassword(string email, Action<AuthResult> callback)
        {
            var result = AuthResult.Unknown;
            try
            {
                Device.StartTimer(TimeSpan.FromSeconds(Timeout), () =>
                {
                    if (result == AuthResult.Unknown)
                        callback(AuthResult.ErrorTimeout);
                    return false;
                });

                await CrossFirebaseAuth.Current.Instance.SendPasswordResetEmailAsync(email);
                result = AuthResult.Success;
            }
            catch (FirebaseAuthException firebaseEx)
            {
                // Only the unknown-user error is told apart here; this callback takes no detail
                // string.
                if (firebaseEx.ErrorType == ErrorType.ERROR_USER_NOT_FOUND)
                    result = AuthResult.ErrorNotFound;
                else
                    result = AuthResult.ErrorUnknown;
            }
            catch (Exception)
            {
                result = AuthResult.ErrorUnknown;
            }
            callback(result);
        }

        public static void Logout(Action<AuthResult> callback)
        {
            var result = AuthResult.Unknown;
            try
            {
                Device.StartTimer(TimeSpan.FromSeconds(Timeout), () =>
                {
                    if (result == AuthResult.Unknown)
                        callback(AuthResult.ErrorTimeout);
                    return false;
                });

                // SignOut is synchronous, so result is settled before the callback below runs.
                CrossFirebaseAuth.Current.Instance.SignOut();
                result = AuthResult.Success;
            }
            catch (Exception)
            {
                result = AuthResult.ErrorUnknown;
            }
            callback(result);
        }

        /// <summary>
        /// Unknown marks an operation still pending and is the value the timeout checks. Every
        /// completed path replaces it with Success or one of the Error values.
        /// </summary>
        public enum AuthResult
        {
            Unknown,
            Success,
            ErrorExists,
            ErrorNotFound,
            ErrorPassword,
            ErrorTimeout,
            ErrorUnknown
        }
    }
}
