// Stand-in for the analytics collection server: listens on a loopback port, answers each POST with
// 200 and prints the event that it carries, decoded from Base64 UTF-8 JSON, as one line.
using System;
using System.IO;
using System.Net;
using System.Text;

int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Events server listening on http://127.0.0.1:{port}/");
while (true)
{
    var context = listener.GetContext();
    if (context.Request.HttpMethod == "POST")
    {
        string body = new StreamReader(context.Request.InputStream, Encoding.ASCII).ReadToEnd();
        try
        {
            Console.WriteLine(Encoding.UTF8.GetString(Convert.FromBase64String(body)));
        }
        catch (FormatException)
        {
            Console.WriteLine($"Not Base64: {body}");
            context.Response.StatusCode = 400;
        }
    }
    context.Response.Close();
}
