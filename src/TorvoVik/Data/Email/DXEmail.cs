using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SendGrid;
using SendGrid.Helpers.Mail;

namespace TorvoVik.Data.Email;

/// <summary>
/// Checks addresses and sends template mails through the SendGrid service. The service's host
/// comes from JALRADEX_MAIL_HOST and its key from JALRADEX_MAIL_KEY.
/// </summary>
public static class DXEmail
{
    private const string DefaultHost = "http://127.0.0.1:8025";
    private const string DefaultKey = "local-mail-key";

    private static readonly Regex Address = new Regex(@"^[^@\s,;]+@[^@\s,;]+\.[^@\s,;.]+$");

    public static bool IsValid(string email)
    {
        return !string.IsNullOrWhiteSpace(email) && Address.IsMatch(email.Trim());
    }

    /// <summary>
    /// A list separated by commas or semicolons is valid when it has at least one address and
    /// every entry is a valid address.
    /// </summary>
    public static bool IsValidList(string emails)
    {
        if (string.IsNullOrWhiteSpace(emails))
        {
            return false;
        }

        foreach (string email in emails.Split(',', ';'))
        {
            if (!IsValid(email))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sends one template mail, with the optional attachment. Returns whether the service
    /// accepted it; a failed connection counts as not accepted.
    /// </summary>
    public static async Task<bool> Send(DXEmailConfig config)
    {
        try
        {
            SendGridClient client = new SendGridClient(new SendGridClientOptions
            {
                ApiKey = Setting("JALRADEX_MAIL_KEY", DefaultKey),
                Host = Setting("JALRADEX_MAIL_HOST", DefaultHost)
            });

            SendGridMessage message = new SendGridMessage();
            message.SetFrom(new EmailAddress(config.FromAddress, config.FromName));
            message.AddTo(new EmailAddress(config.ToAddress, config.ToName));
            message.SetTemplateId(config.TemplateId);

            if (config.TemplateData != null)
            {
                message.SetTemplateData(config.TemplateData);
            }

            if (!string.IsNullOrEmpty(config.FileName) && !string.IsNullOrEmpty(config.FileData))
            {
                message.AddAttachment(config.FileName, config.FileData);
            }

            Response response = await client.SendEmailAsync(message);
            return response.IsSuccessStatusCode;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static string Setting(string name, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }
}

/// <summary>
/// One mail: sender, recipient, SendGrid template with its data, and an optional attachment
/// given as a file name and base64 data.
/// </summary>
public class DXEmailConfig
{
    public string FromAddress { get; set; }
    public string FromName { get; set; }
    public string ToAddress { get; set; }
    public string ToName { get; set; }
    public string TemplateId { get; set; }
    public object TemplateData { get; set; }
    public string FileName { get; set; }
    public string FileData { get; set; }
}

/// <summary>
/// Template data of the debug mail that reports an error.
/// </summary>
public class DXEmailDebugConfig
{
    public string Username { get; set; }
    public string Type { get; set; }
    public int Code { get; set; }
    public string Message { get; set; }
    public string Description { get; set; }
    public string StackTrace { get; set; }
}
