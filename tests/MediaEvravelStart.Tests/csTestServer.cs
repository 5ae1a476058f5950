/*
 * Serves fixed byte arrays over HTTP on a loopback port. The constructor picks a free port, starts
 * the listener and starts a background thread that answers requests until Dispose closes the
 * listener. Tests fill lsFiles by path and read iRequests.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace MediaEvravelStart.Tests
{
    /// <summary>
    /// An update server for the tests: an HttpListener on a free port of 127.0.0.1 that serves the
    /// given bytes by path and answers 404 for anything else.
    /// </summary>
    public class csTestServer : IDisposable
    {
        private readonly HttpListener oListener = new HttpListener();
        public readonly Dictionary<string, byte[]> lsFiles = new Dictionary<string, byte[]>();
        public readonly string sUrl;
        public int iRequests;

        public csTestServer()
        {
            // Port 0 lets the system choose a free port. The listener is stopped so that
            // HttpListener can take that port.
            TcpListener oPort = new TcpListener(IPAddress.Loopback, 0);
            oPort.Start();
            sUrl = "http://127.0.0.1:" + ((IPEndPoint)oPort.LocalEndpoint).Port;
            oPort.Stop();
            oListener.Prefixes.Add(sUrl + "/");
            oListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // Closing the listener makes GetContext throw, which ends the loop through the
                    // empty catch.
                    HttpListenerContext oContext = oListener.GetContext();
                    Interlocked.Increment(ref iRequests);
                    byte[] aBody;
                    if (lsFiles.TryGetValue(oContext.Request.Url.AbsolutePath, out aBody))
                    {
                        // Setting the length before writing sends the body with a Content-Length
                        // instead of in chunks.
                        oContext.Response.ContentLength64 = aBody.Length;
                        oContext.Response.OutputStream.Write(aBody, 0, aBody.Length);
                    }
                    else
                    {
                        oContext.Response.StatusCode = 404;
                    }
                    oContext.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            oListener.Close();
        }
    }
}
