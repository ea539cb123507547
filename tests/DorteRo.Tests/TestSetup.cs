using System;
using System.IO;
using System.Runtime.CompilerServices;
using CameraStandIn;
using Xunit;

namespace DorteRo.Tests
{
    public static class TestSetup
    {
        public const string CameraHost = "127.0.0.1";

        /// <summary>
        /// Runs before any test reads AppConstants or the user's settings: the camera is the
        /// stand-in on loopback, and the settings live in a temporary home.
        /// </summary>
        [ModuleInitializer]
        public static void Initialize()
        {
            Environment.SetEnvironmentVariable("CAMERA_HOST", CameraHost);
            // LocalApplicationData, where Settings keeps the user's file, is XDG_DATA_HOME here.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("dorte-ro-home").FullName);
        }
    }

    /// <summary>
    /// The camera stand-in, started once for the tests of the camera collection.
    /// </summary>
    public class CameraFixture : IDisposable
    {
        public Camera Camera { get; } = new Camera(TestSetup.CameraHost);

        public CameraFixture()
        {
            Camera.Start();
        }

        public void Dispose()
        {
            Camera.Stop();
        }
    }

    [CollectionDefinition("Camera")]
    public class CameraCollection : ICollectionFixture<CameraFixture>
    {
    }
}
