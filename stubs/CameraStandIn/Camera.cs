// Stand-in for the Wi-Fi camera, a device that is not here: the HTTP commands that
// CameraConnectivity sends to port 80, the MJPEG live view on port 8192, and the camera's own
// buttons, which it sends as XML messages to the clients on TCP port 3333.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace CameraStandIn
{
    public class Camera
    {
        private const string Boundary = "frame";
        private static readonly byte[] LineEnd = Encoding.ASCII.GetBytes("\r\n");
        private readonly string _host;
        private HttpListener _commandListener;
        private HttpListener _streamListener;
        private TcpListener _buttonListener;
        private readonly List<TcpClient> _buttonClients = new List<TcpClient>();

        public Camera(string host)
        {
            _host = host;
        }

        /// <summary>
        /// A small JPEG that the live view sends as every frame.
        /// </summary>
        public static byte[] Frame { get; } = ReadFrame();

        public string Ssid { get; private set; }
        public string PassPhrase { get; private set; }
        public string Mode { get; private set; }
        public string BitRate { get; private set; }
        public string Brightness { get; private set; }
        public int WifiResets { get; private set; }

        /// <summary>
        /// Raised with the path and query of each command request.
        /// </summary>
        public event Action<string> CommandReceived;

        public void Start()
        {
            _commandListener = Listen(80, HandleCommand);
            _streamListener = Listen(8192, ServeStream);
            _buttonListener = new TcpListener(IPAddress.Parse(_host), 3333);
            _buttonListener.Start();
            Task.Run(AcceptButtonClients);
        }

        /// <summary>
        /// Closes the three ports, so that the camera vanishes for its callers.
        /// </summary>
        public void Stop()
        {
            _commandListener.Close();
            _streamListener.Close();
            _buttonListener.Stop();
            lock (_buttonClients)
            {
                _buttonClients.ForEach(client => client.Close());
                _buttonClients.Clear();
            }
        }

        /// <summary>
        /// Presses a button: sends its status to every connected client as one whole message in
        /// one write, and returns the message.
        /// </summary>
        public string PressButton(int status)
        {
            var message = $"<Function><Status>{status}</Status></Function>";
            var bytes = Encoding.ASCII.GetBytes(message);
            lock (_buttonClients)
            {
                foreach (var client in _buttonClients.ToArray())
                {
                    try
                    {
                        client.GetStream().Write(bytes);
                    }
                    catch (Exception)
                    {
                        // The client went away.
                        client.Close();
                        _buttonClients.Remove(client);
                    }
                }
            }
            return message;
        }

        private async Task AcceptButtonClients()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _buttonListener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                lock (_buttonClients)
                {
                    _buttonClients.Add(client);
                }
            }
        }

        private HttpListener Listen(int port, Func<HttpListenerContext, HttpListener, Task> handle)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://{_host}:{port}/");
            listener.Start();
            Task.Run(async () =>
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
                        // The listener was closed.
                        return;
                    }
                    _ = handle(context, listener);
                }
            });
            return listener;
        }

        /// <summary>
        /// Answers 200 to the commands that it knows and keeps what it was told; 404 to others.
        /// </summary>
        private Task HandleCommand(HttpListenerContext context, HttpListener listener)
        {
            var query = context.Request.QueryString;
            var text = query["str"];
            var number = query["par"];
            var known = query["custom"] == "1";
            switch (query["cmd"])
            {
                case "3016": // heartbeat
                    break;
                case "3003":
                    Ssid = text;
                    break;
                case "3004":
                    PassPhrase = text;
                    break;
                case "3018":
                    WifiResets++;
                    break;
                case "3001": // 0 photo, 1 movie
                    Mode = number;
                    break;
                case "2014":
                    BitRate = text;
                    break;
                case "2005":
                    Brightness = number;
                    break;
                default:
                    known = false;
                    break;
            }

            CommandReceived?.Invoke(context.Request.Url.PathAndQuery + (known ? string.Empty : " (unknown: 404)"));
            context.Response.StatusCode = known ? 200 : 404;
            context.Response.Close();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends the frame again and again as a multipart/x-mixed-replace stream, until the viewer
        /// goes away or the camera stops.
        /// </summary>
        private async Task ServeStream(HttpListenerContext context, HttpListener listener)
        {
            var response = context.Response;
            response.ContentType = $"multipart/x-mixed-replace; boundary={Boundary}";
            response.SendChunked = true;
            var header = Encoding.ASCII.GetBytes($"--{Boundary}\r\nContent-Type: image/jpeg\r\nContent-Length: {Frame.Length}\r\n\r\n");
            try
            {
                while (listener.IsListening)
                {
                    await response.OutputStream.WriteAsync(header);
                    await response.OutputStream.WriteAsync(Frame);
                    await response.OutputStream.WriteAsync(LineEnd);
                    await Task.Delay(100);
                }
            }
            catch (Exception)
            {
                // The viewer closed the connection.
            }
            response.Abort();
        }

        private static byte[] ReadFrame()
        {
            using var resource = typeof(Camera).Assembly.GetManifestResourceStream("frame.jpg");
            using var memory = new MemoryStream();
            resource.CopyTo(memory);
            return memory.ToArray();
        }
    }
}
