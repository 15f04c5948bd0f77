// Stand-in for Plugin.FirebaseAuth (a sign-in service): accounts kept in Host.DataFolder/auth/accounts.json with
// hashed passwords, verification and reset mails written to the outbox; an account is verified once its
// verification mail was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Plugin.FirebaseAuth
{
    public enum ErrorType
    {
        ERROR_EMAIL_ALREADY_IN_USE,
        ERROR_USER_NOT_FOUND,
        ERROR_WRONG_PASSWORD,
        ERROR_NETWORK_REQUEST_FAILED
    }

    public class FirebaseAuthException : Exception
    {
        public FirebaseAuthException(ErrorType errorType, string message) : base(message)
        {
            ErrorType = errorType;
        }

        public ErrorType ErrorType { get; }
    }

    public interface IFirebaseAuth
    {
        IAuth Instance { get; }
    }

    public interface IAuth
    {
        Task<IAuthResult> CreateUserWithEmailAndPasswordAsync(string email, string password);
        Task<IAuthResult> SignInWithEmailAndPasswordAsync(string email, string password);
        Task SendPasswordResetEmailAsync(string email);
        void SignOut();
    }

    public interface IAuthResult
    {
        IUser User { get; }
    }

    public interface IUser
    {
        string Uid { get; }
        string Email { get; }
        bool IsEmailVerified { get; }
        Task SendEmailVerificationAsync();
    }

    public sealed class CrossFirebaseAuth : IFirebaseAuth, IAuth
    {
        const string Sender = "noreply@auth.local";

        public static IFirebaseAuth Current { get; } = new CrossFirebaseAuth();

        public IAuth Instance => this;

        static readonly object Lock = new object();

        static string File => Path.Combine(Directory.CreateDirectory(Path.Combine(Stubs.Host.DataFolder, "auth")).FullName, "accounts.json");

        internal sealed class Account
        {
            public string Uid { get; set; }
            public string Email { get; set; }
            public string Salt { get; set; }
            public string Hash { get; set; }
            public bool Verified { get; set; }
        }

        static List<Account> Load()
        {
            return System.IO.File.Exists(File)
                ? JsonConvert.DeserializeObject<List<Account>>(System.IO.File.ReadAllText(File))
                : new List<Account>();
        }

        static void Save(List<Account> accounts)
        {
            System.IO.File.WriteAllText(File + ".tmp", JsonConvert.SerializeObject(accounts, Formatting.Indented));
            System.IO.File.Move(File + ".tmp", File, true);
        }

        internal static Account Find(List<Account> accounts, string email)
        {
            var key = (email ?? "").Trim().ToLowerInvariant();
            return accounts.FirstOrDefault(a => a.Email == key);
        }

        static string Hash(string password, string salt)
        {
            var bytes = Rfc2898DeriveBytes.Pbkdf2(password ?? "", Convert.FromBase64String(salt), 100000, HashAlgorithmName.SHA256, 32);
            return Convert.ToBase64String(bytes);
        }

        static void CheckNetwork()
        {
            if (Stubs.Host.Offline)
                throw new FirebaseAuthException(ErrorType.ERROR_NETWORK_REQUEST_FAILED, "A network error has occurred.");
        }

        /// <summary>
        /// No password-strength or email-format check is made, so an empty or short password is
        /// accepted, whereas Firebase rejects passwords under six characters.
        /// </summary>
        public async Task<IAuthResult> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            CheckNetwork();
            lock (Lock)
            {
                var accounts = Load();
                if (Find(accounts, email) != null)
                    throw new FirebaseAuthException(ErrorType.ERROR_EMAIL_ALREADY_IN_USE, "The email address is already in use by another account.");
                var salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
                var account = new Account
                {
                    Uid = Guid.NewGuid().ToString("N"),
                    Email = email.Trim().ToLowerInvariant(),
                    Salt = salt,
                    Hash = Hash(password, salt)
                };
                accounts.Add(account);
                Save(accounts);
                return new AuthResult(new User(account.Uid, account.Email));
            }
        }

        public async Task<IAuthResult> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            CheckNetwork();
            lock (Lock)
            {
                var account = Find(Load(), email);
                if (account == null)
                    throw new FirebaseAuthException(ErrorType.ERROR_USER_NOT_FOUND, "There is no user record corresponding to this identifier.");
                if (Hash(password, account.Salt) != account.Hash)
                    throw new FirebaseAuthException(ErrorType.ERROR_WRONG_PASSWORD, "The password is invalid.");
                return new AuthResult(new User(account.Uid, account.Email));
            }
        }

        public async Task SendPasswordResetEmailAsync(string email)
        {
            CheckNetwork();
            Account account;
            lock (Lock)
                account = Find(Load(), email);
            if (account == null)
                throw new FirebaseAuthException(ErrorType.ERROR_USER_NOT_FOUND, "There is no user record corresponding to this identifier.");
            Mail(account.Email, "Reset your password",
                "Hello,\n\nA password reset was asked for the account " + account.Email + ".\n\n" +
                "If you didn't ask to reset your password, you can ignore this email.\n");
        }

        /// <summary>
        /// Nothing happens here; the real plugin signs the current user out.
        /// </summary>
        public void SignOut()
        {
        }

        internal static void Verify(string uid)
        {
            CheckNetwork();
            Account account;
            lock (Lock)
            {
                var accounts = Load();
                account = accounts.First(a => a.Uid == uid);
                account.Verified = true;
                Save(accounts);
            }
            Mail(account.Email, "Verify your email",
                "Hello,\n\nThis mail verifies the email address " + account.Email + " of your new account.\n");
        }

        internal static bool IsVerified(string uid)
        {
            lock (Lock)
                return Load().Any(a => a.Uid == uid && a.Verified);
        }

        // A mail in the outbox, in the common format: yyyyMMdd-HHmmss-fff-<n>.json with from, to, subject, text.
        static void Mail(string to, string subject, string text)
        {
            var json = new JObject { ["from"] = Sender, ["to"] = to, ["subject"] = subject, ["text"] = text }.ToString();
            var stem = DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff");
            for (var n = 1; ; n++)
            {
                try
                {
                    using (var stream = new FileStream(Path.Combine(Stubs.Host.Outbox, stem + "-" + n + ".json"), FileMode.CreateNew))
                    using (var writer = new StreamWriter(stream))
                        writer.Write(json);
                    return;
                }
                catch (IOException) when (n < 1000)
                {
                    // taken by another mail: next number
                }
            }
        }
    }

    sealed class AuthResult : IAuthResult
    {
        public AuthResult(IUser user)
        {
            User = user;
        }

        public IUser User { get; }
    }

    sealed class User : IUser
    {
        public User(string uid, string email)
        {
            Uid = uid;
            Email = email;
        }

        public string Uid { get; }

        public string Email { get; }

        /// <summary>
        /// This is read from the account file on each access, while a Firebase user object keeps
        /// the value from sign-in until it is reloaded.
        /// </summary>
        public bool IsEmailVerified => CrossFirebaseAuth.IsVerified(Uid);

        /// <summary>
        /// Sending marks the account verified at once; with Firebase it stays unverified until the
        /// link in the mail is opened.
        /// </summary>
        public async Task SendEmailVerificationAsync()
        {
            CrossFirebaseAuth.Verify(Uid);
        }
    }
}
