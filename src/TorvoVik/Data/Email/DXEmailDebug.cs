/*
 * Sends a debug report by email through DXEmail, using localized sender details, a fixed recipient
 * and a dynamic template whose data is the whole config object, and returns DXEmail's result.
 */
using System.Threading.Tasks;
using TorvoVik.Utils;

namespace TorvoVik.Data.Email;

public static class DXEmailDebug
{
    // SendGrid Dynamic Template for debug
    private const string TemplateId = "YOUR_SENDGRID_TEMPLATE_ID";
    private const string SendTo = "debug@support.example";

    public static async Task<bool> Send(DXEmailDebugConfig config)
    {
        return await DXEmail.Send(new DXEmailConfig
        {
            FromAddress = DXString.Get("email.address"),
            FromName = DXString.Get("email.name"),
            ToAddress = SendTo,
            ToName = null,
            TemplateId = TemplateId,
            TemplateData = config
        });
    }
}
