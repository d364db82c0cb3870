// Stand-in for the outside POP3 library the program was built against (no registry serves it).
// It keeps the members ReceiveEmail, EmailClient2 and TicketAutoEscalation call and hands the
// POP3 and MIME work on to MailKit and MimeKit. Message numbers are 1-based, as the callers pass them.
using System;
using System.IO;
using System.Text;
using MailKit.Net.Pop3;
using MailKit.Security;

namespace Pop3
{
    public delegate void TraceHandler(string TraceText);

    public enum Pop3ConnectionStateEnum
    {
        Disconnected,
        Authentication,
        Connected
    }

    public class Pop3MimeClient
    {
        private readonly Pop3Client client = new Pop3Client();
        private readonly string userName;
        private readonly string password;
        private readonly int port;
        private readonly bool useSsl;

        public event TraceHandler Trace;

        public int ClientId { get; private set; }
        public string ClientName { get; private set; }
        public string PopServer { get; private set; }
        public int ReadTimeout { get; set; }
        public bool IsAutoReconnect { get; set; }
        public Pop3ConnectionStateEnum Pop3ConnectionState { get; private set; }

        public Pop3MimeClient(int clientId, string clientName, string popServer, int port, bool useSsl, string userName, string password)
        {
            ClientId = clientId;
            ClientName = clientName;
            PopServer = popServer;
            this.port = port;
            this.useSsl = useSsl;
            this.userName = userName;
            this.password = password;
        }

        private void CallTrace(string text)
        {
            if (Trace != null)
                Trace(text);
        }

        // Connects, logs in with USER and PASS, and is Connected once logged in.
        public void Connect()
        {
            if (ReadTimeout > 0)
                client.Timeout = ReadTimeout;
            if (!client.IsConnected)
                client.Connect(PopServer, port, useSsl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
            Pop3ConnectionState = Pop3ConnectionStateEnum.Authentication;
            CallTrace("Connected to " + PopServer);
            client.Authenticate(userName, password);
            Pop3ConnectionState = Pop3ConnectionStateEnum.Connected;
        }

        // Sends QUIT, which also carries out the deletions.
        public void Disconnect()
        {
            client.Disconnect(true);
            Pop3ConnectionState = Pop3ConnectionStateEnum.Disconnected;
            CallTrace("Disconnected from " + PopServer);
        }

        public bool GetMailboxStats(out int NumberOfMails, out int MailboxSize)
        {
            NumberOfMails = client.Count;
            MailboxSize = 0;
            foreach (int size in client.GetMessageSizes())
                MailboxSize += size;
            return true;
        }

        public bool GetEmailUniqueId(int MessageNo, out string UniqueId)
        {
            UniqueId = client.GetMessageUid(MessageNo - 1);
            return true;
        }

        public int GetEmailSize(int MessageNo)
        {
            return client.GetMessageSize(MessageNo - 1);
        }

        public bool GetRawEmail(int MessageNo, out string EmailText)
        {
            using (Stream stream = client.GetStream(MessageNo - 1))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                EmailText = reader.ReadToEnd();
            return true;
        }

        public bool GetEmail(int MessageNo, out RxMailMessage Message)
        {
            Message = RxMailMessage.FromMime(client.GetMessage(MessageNo - 1));
            return true;
        }

        public bool DeleteEmail(int MessageNo)
        {
            client.DeleteMessage(MessageNo - 1);
            return true;
        }
    }
}
