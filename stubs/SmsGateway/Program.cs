// SMS gateway stand-in (the SMS provider can't be had here): an HTTP server on 127.0.0.1 that
// takes the request the SMSAPI setting names (number in "to", text in "text"), keeps each
// message as a line "number<TAB>text" in its file and answers "Message sent".
// Usage: SmsGateway <port> <messages file>
using System.Net;

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
listener.Start();
Console.WriteLine("SMS gateway stand-in listening on 127.0.0.1:" + args[0]);
while (true)
{
    var context = listener.GetContext();
    string to = context.Request.QueryString["to"], text = context.Request.QueryString["text"];
    string answer = "Message sent";
    if (string.IsNullOrEmpty(to))
    {
        context.Response.StatusCode = 400;
        answer = "No number";
    }
    else
        File.AppendAllText(args[1], to + "\t" + text?.Replace("\n", " ") + Environment.NewLine);
    using (var writer = new StreamWriter(context.Response.OutputStream))
        writer.Write(answer);
}
