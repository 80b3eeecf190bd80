// Stand-in for the JalraLor activation server (setting server:api, not available here).
// Listens on 127.0.0.1 at the port given on the command line and refuses everything:
// an activation request (GET /JalraLorAPI/api/gate/Activation/{key}?...) answers "@@@INVALIDKEY",
// every other request, the installation registration (GET /JalraLorAPI/api/gate/installation/{key}?...)
// among them, answers 403 Forbidden.
// Start: dotnet run --project stubs/LicenseServer -- 7668
using System;
using System.Net;
using System.Text;

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
listener.Start();
Console.WriteLine("License server stand-in listening on 127.0.0.1:" + args[0]);

while (true)
{
    var context = listener.GetContext();
    Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);

    if (context.Request.Url.AbsolutePath.StartsWith("/JalraLorAPI/api/gate/Activation/", StringComparison.OrdinalIgnoreCase))
    {
        byte[] body = Encoding.ASCII.GetBytes("\"@@@INVALIDKEY\"");
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
    }
    else
    {
        context.Response.StatusCode = 403;
    }
    context.Response.Close();
}
