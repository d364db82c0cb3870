// Part of the stand-in for the outside POP3 library: a received message, or one part of it,
// as a System.Net.Mail.MailMessage. Entities holds the parts of a multipart message.
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using MimeKit;

namespace Pop3
{
    public class RxMailMessage : MailMessage
    {
        public string MessageId;
        public string MediaMainType;
        public string MediaSubType;
        public System.Net.Mime.ContentDisposition ContentDisposition;
        public List<RxMailMessage> Entities = new List<RxMailMessage>();

        public static RxMailMessage FromMime(MimeMessage mime)
        {
            RxMailMessage message = FromEntity(mime.Body, null);
            message.MessageId = mime.MessageId;
            message.Subject = (mime.Subject ?? "").Replace("\r", "").Replace("\n", "");
            foreach (MailboxAddress address in mime.From.Mailboxes)
                message.From = new MailAddress(address.Address, address.Name);
            foreach (MailboxAddress address in mime.To.Mailboxes)
                message.To.Add(new MailAddress(address.Address, address.Name));
            foreach (MailboxAddress address in mime.Cc.Mailboxes)
                message.CC.Add(new MailAddress(address.Address, address.Name));
            foreach (MailboxAddress address in mime.Bcc.Mailboxes)
                message.Bcc.Add(new MailAddress(address.Address, address.Name));
            return message;
        }

        // Builds the message for one MIME entity; attachments go to the top message.
        private static RxMailMessage FromEntity(MimeEntity entity, RxMailMessage top)
        {
            RxMailMessage message = new RxMailMessage();
            if (top == null)
                top = message;
            message.MediaMainType = entity.ContentType.MediaType;
            message.MediaSubType = entity.ContentType.MediaSubtype;

            Multipart multipart = entity as Multipart;
            if (multipart != null)
            {
                foreach (MimeEntity part in multipart)
                    message.Entities.Add(FromEntity(part, top));
                return message;
            }

            MimePart mimePart = entity as MimePart;
            if (mimePart != null && mimePart.IsAttachment)
            {
                message.ContentDisposition = new System.Net.Mime.ContentDisposition(mimePart.ContentDisposition.Disposition);
                message.ContentDisposition.FileName = mimePart.FileName;
                MemoryStream content = new MemoryStream();
                mimePart.Content.DecodeTo(content);
                content.Position = 0;
                top.Attachments.Add(new Attachment(content, mimePart.FileName ?? "attachement", mimePart.ContentType.MimeType));
            }
            else if (entity is TextPart)
            {
                message.Body = ((TextPart)entity).Text;
                message.IsBodyHtml = ((TextPart)entity).IsHtml;
            }
            return message;
        }
    }
}
