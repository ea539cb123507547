// Runs the camera stand-in on CAMERA_HOST (loopback when unset) until Ctrl+C. Each number typed
// presses that camera button for the clients on port 3333.
using System;
using System.Threading;
using CameraStandIn;

var host = Environment.GetEnvironmentVariable("CAMERA_HOST") ?? "127.0.0.1";
var camera = new Camera(host);
camera.CommandReceived += Console.WriteLine;
camera.Start();
Console.WriteLine($"Camera stand-in: commands on http://{host}/, live view on http://{host}:8192/, buttons on {host}:3333 (type a number to press one). Ctrl+C stops it.");
string line;
while ((line = Console.ReadLine()) != null)
{
    if (int.TryParse(line.Trim(), out var status))
    {
        Console.WriteLine($"Sent: {camera.PressButton(status)}");
    }
}
Thread.Sleep(Timeout.Infinite);
