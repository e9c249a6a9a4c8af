/*
 * Declares an email sender whose two Send overloads take one or many recipients, with optional
 * HTML flag, attachments, CC and BCC, and return text asynchronously.
 */
using System.Threading.Tasks;

namespace MelteNex.XF.Interfaces
{
    public interface IEmailService
    {
        bool CanSend { get; }
        Task<string> Send(string recipient, string subject, string body, bool isHtml = false, 
            Attachment[] attachments = null, string[] cc = null, string[] bcc = null);
        Task<string> Send(string[] recipients, string subject, string body, bool isHtml = false, 
            Attachment[] attachments = null,  string[] cc = null, string[] bcc = null);
    }
}
