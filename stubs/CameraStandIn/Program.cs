// Runs the camera stand-in on CAMERA_HOST (loopback when unset) until Ctrl+C.
using System;
using System.Threading;
using CameraStandIn;

var host = Environment.GetEnvironmentVariable("CAMERA_HOST") ?? "127.0.0.1";
var camera = new Camera(host);
camera.CommandReceived += Console.WriteLine;
camera.Start();
Console.WriteLine($"Camera stand-in: commands on http://{host}/, live view on http://{host}:8192/. Ctrl+C stops it.");
Thread.Sleep(Timeout.Infinite);
