using System;
using System.Windows.Forms;

namespace JalvoVia
{
    static class Program
    {
        // Raised by each one-shot window while it runs and cleared when it closes.
        public static bool isReceivingEmail = false;
        public static bool isSendingSMS = false;
        public static bool isSendingReport = false;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            MailBox mailBox = new MailBox();
            new EmailClient2().Show();
            new TicketAutoEscalation().Show();

            Timer timer = new Timer();
            timer.Interval = 30000;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();

            Application.Run(mailBox);
        }

        // Opens each one-shot window that is not already running.
        private static void timer_Tick(object sender, EventArgs e)
        {
            if (!isReceivingEmail) new ReceiveEmail().Show();
            if (!isSendingSMS) new SendSMS().Show();
            if (!isSendingReport) new SendReport().Show();
        }
    }
}
