/*
 * MAPI stand-in (host): MAPI's converter session (IConverterSession), which turns a message into
 * MIME and MIME into a message, done with MimeKit; and messages kept in .msg files
 * (OpenIMsgOnIStg). The stand-in's .msg data is the message written in the fixture's own XML form.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Mapi;
using MimeKit;

public unsafe struct IConverterSession
{
    IntPtr cell;

    public uint Release() { return Cell.Of(cell).Release(); }

    const uint PR_SUBJECT = 0x0037001F;
    const uint PR_BODY = 0x1000001F;
    const uint PR_HTML = 0x10130102;
    const uint PR_INTERNET_CPID = 0x3FDE0003;
    const uint PR_SENT_REPRESENTING_NAME = 0x0042001F;
    const uint PR_SENT_REPRESENTING_EMAIL_ADDRESS = 0x0065001F;
    const uint PR_SENT_REPRESENTING_ADDRTYPE = 0x0064001F;
    const uint PR_SENDER_NAME = 0x0C1A001F;
    const uint PR_SENDER_EMAIL_ADDRESS = 0x0C1F001F;
    const uint PR_SENDER_ADDRTYPE = 0x0C1E001F;
    const uint PR_TRANSPORT_MESSAGE_HEADERS = 0x007D001F;
    const uint PR_INTERNET_MESSAGE_ID = 0x1035001F;
    const uint PR_ATTACH_LONG_FILENAME = 0x3707001F;
    const uint PR_ATTACH_MIME_TAG = 0x370E001F;

    /// <summary>Writes the message as a MIME message: headers, text and HTML bodies, attachments by value.</summary>
    public int MAPIToMIMEStm(IMessage* message, IStream* stream, uint flags)
    {
        Message source = (Message)Mapi32.GetObjectForIUnknown((IntPtr)message);
        MimeMessage mime = new MimeMessage();
        mime.Subject = (string)source.Get(PR_SUBJECT) ?? string.Empty;
        string fromName = (string)source.Get(PR_SENT_REPRESENTING_NAME) ?? (string)source.Get(PR_SENDER_NAME);
        string fromAddress = (string)source.Get(PR_SENT_REPRESENTING_EMAIL_ADDRESS) ?? (string)source.Get(PR_SENDER_EMAIL_ADDRESS);
        if (fromAddress != null)
        {
            mime.From.Add(new MailboxAddress(fromName ?? string.Empty, fromAddress));
        }
        foreach (Recipient recipient in source.Recipients)
        {
            string address = (string)recipient.Get(Tag.PR_SMTP_ADDRESS) ?? (string)recipient.Get(Tag.PR_EMAIL_ADDRESS);
            MailboxAddress mailbox = new MailboxAddress((string)recipient.Get(Tag.PR_DISPLAY_NAME) ?? string.Empty, address ?? string.Empty);
            int type = (int)(recipient.Get(Tag.PR_RECIPIENT_TYPE) ?? 1);
            (type == 2 ? mime.Cc : type == 3 ? mime.Bcc : mime.To).Add(mailbox);
        }
        object date = source.Get(Tag.PR_CLIENT_SUBMIT_TIME) ?? source.Get(Tag.PR_MESSAGE_DELIVERY_TIME);
        if (date != null)
        {
            mime.Date = new DateTimeOffset((DateTime)date);
        }
        string messageId = (string)source.Get(PR_INTERNET_MESSAGE_ID);
        if (messageId != null)
        {
            mime.MessageId = messageId.Trim('<', '>');
        }
        BodyBuilder body = new BodyBuilder();
        body.TextBody = (string)source.Get(PR_BODY);
        byte[] html = (byte[])source.Get(PR_HTML);
        if (html != null)
        {
            int codePage = (int)(source.Get(PR_INTERNET_CPID) ?? 65001);
            body.HtmlBody = Encoding.GetEncoding(codePage).GetString(html);
        }
        foreach (Mapi.Attachment attachment in source.Attachments)
        {
            byte[] data = (byte[])attachment.Get(Tag.PR_ATTACH_DATA_BIN);
            if (data != null)
            {
                string name = (string)attachment.Get(PR_ATTACH_LONG_FILENAME) ?? (string)attachment.Get(Tag.PR_DISPLAY_NAME) ?? "attachment";
                body.Attachments.Add(name, data);
            }
        }
        mime.Body = body.ToMessageBody();
        MemoryStream output = new MemoryStream();
        mime.WriteTo(output);
        StreamObject target = Cell.Get<StreamObject>(*(IntPtr*)stream);
        target.Data.SetLength(0);
        target.Data.Write(output.ToArray(), 0, (int)output.Length);
        target.Data.Position = 0;
        return MapiCodes.S_OK;
    }

    /// <summary>Replaces the message's subject, bodies, sender, recipients and attachments with a parsed MIME message.</summary>
    public int MIMEToMAPI(IStream* stream, IMessage* message, uint flags)
    {
        StreamObject input = Cell.Get<StreamObject>(*(IntPtr*)stream);
        Message target = (Message)Mapi32.GetObjectForIUnknown((IntPtr)message);
        MimeMessage mime;
        try
        {
            input.Data.Position = 0;
            mime = MimeMessage.Load(input.Data);
        }
        catch (FormatException)
        {
            return MapiCodes.MAPI_E_CALL_FAILED;
        }
        target.Props.Set(Tag.PR_MESSAGE_CLASS, "IPM.Note");
        target.Props.Set(PR_SUBJECT, mime.Subject ?? string.Empty);
        Set(target, PR_BODY, mime.TextBody);
        if (mime.HtmlBody != null)
        {
            target.Props.Set(PR_HTML, Encoding.UTF8.GetBytes(mime.HtmlBody));
            target.Props.Set(PR_INTERNET_CPID, 65001);
        }
        else
        {
            target.Props.Remove(PR_HTML);
        }
        MailboxAddress from = mime.From.Mailboxes.FirstOrDefault();
        if (from != null)
        {
            foreach (uint[] tags in new[] { new[] { PR_SENT_REPRESENTING_NAME, PR_SENT_REPRESENTING_EMAIL_ADDRESS, PR_SENT_REPRESENTING_ADDRTYPE }, new[] { PR_SENDER_NAME, PR_SENDER_EMAIL_ADDRESS, PR_SENDER_ADDRTYPE } })
            {
                target.Props.Set(tags[0], string.IsNullOrEmpty(from.Name) ? from.Address : from.Name);
                target.Props.Set(tags[1], from.Address);
                target.Props.Set(tags[2], "SMTP");
            }
        }
        if (mime.Date != DateTimeOffset.MinValue)
        {
            target.Props.Set(Tag.PR_CLIENT_SUBMIT_TIME, mime.Date.UtcDateTime);
            target.Props.Set(Tag.PR_MESSAGE_DELIVERY_TIME, mime.Date.UtcDateTime);
        }
        Set(target, PR_INTERNET_MESSAGE_ID, mime.MessageId == null ? null : "<" + mime.MessageId + ">");
        Set(target, PR_TRANSPORT_MESSAGE_HEADERS, mime.Headers.ToString());
        target.Recipients.Clear();
        int type = 1;
        foreach (InternetAddressList list in new[] { mime.To, mime.Cc, mime.Bcc })
        {
            foreach (MailboxAddress mailbox in list.Mailboxes)
            {
                Recipient recipient = new Recipient { RowId = target.Recipients.Count };
                recipient.Props.Set(Tag.PR_RECIPIENT_TYPE, type);
                recipient.Props.Set(Tag.PR_DISPLAY_NAME, string.IsNullOrEmpty(mailbox.Name) ? mailbox.Address : mailbox.Name);
                recipient.Props.Set(Tag.PR_EMAIL_ADDRESS, mailbox.Address);
                recipient.Props.Set(Tag.PR_ADDRTYPE, "SMTP");
                recipient.Props.Set(Tag.PR_SMTP_ADDRESS, mailbox.Address);
                target.Recipients.Add(recipient);
            }
            type++;
        }
        target.Attachments.Clear();
        foreach (MimePart part in mime.Attachments.OfType<MimePart>())
        {
            Mapi.Attachment attachment = new Mapi.Attachment { Parent = target, Store = target.Store, Number = target.NextAttachment++ };
            MemoryStream content = new MemoryStream();
            part.Content.DecodeTo(content);
            attachment.Props.Set(Tag.PR_ATTACH_METHOD, 1);
            attachment.Props.Set(PR_ATTACH_LONG_FILENAME, part.FileName ?? "attachment");
            attachment.Props.Set(Tag.PR_DISPLAY_NAME, part.FileName ?? "attachment");
            attachment.Props.Set(PR_ATTACH_MIME_TAG, part.ContentType.MimeType);
            attachment.Props.Set(Tag.PR_ATTACH_DATA_BIN, content.ToArray());
            target.Attachments.Add(attachment);
        }
        return MapiCodes.S_OK;
    }

    static void Set(Message target, uint tag, string value)
    {
        if (value == null)
        {
            target.Props.Remove(tag);
        }
        else
        {
            target.Props.Set(tag, value);
        }
    }
}

namespace Mapi
{
    internal static class MsgFile
    {
        /// <summary>The message, with recipients and attachments, in the fixture's XML form.</summary>
        internal static byte[] Save(Message message)
        {
            XElement element = Fixture.SaveMessage(message);
            return Encoding.UTF8.GetBytes(new XDocument(element).ToString());
        }

        internal static Message Load(byte[] data)
        {
            Message message = new Message();
            if (data != null && data.Length > 0)
            {
                Fixture.LoadMessage(XDocument.Parse(Encoding.UTF8.GetString(data)).Root, message);
            }
            return message;
        }
    }
}
