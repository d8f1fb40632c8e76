// Licence-server stand-in: answers every request on 127.0.0.1 with HTTP 403, so no licence is ever granted.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace LicenceServer
{
    public static class LicenceServerStandIn
    {
        public const string Reason = "licence refused: this is a stand-in server";

        // Starts listening on http://127.0.0.1:<port>/; disposing the result stops it.
        public static IDisposable Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() => Serve(listener));
            return listener;
        }

        private static async Task Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }
                Refuse(context);
            }
        }

        private static void Refuse(HttpListenerContext context)
        {
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> 403 " + Reason);
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(Reason);
                context.Response.StatusCode = 403;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                if (context.Request.HttpMethod != "HEAD")
                {
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("  answer not sent: " + e.Message); // the client went away
            }
        }
    }
}
