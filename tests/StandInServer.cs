/*
 * Runs InstrumentServer.exe under mono as a child process on a port found free on loopback. It
 * waits for the server's first output line and kills the process on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace DPhyDecoderHSCtl.Tests
{
    /// <summary>
    /// The stand-in instrument server from stubs/, started as a user starts it, on a free port.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public readonly int m_port;
        private readonly Process m_process;

        public StandInServer()
        {
            m_port = FreePort();
            String exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstrumentServer.exe");
            m_process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + m_port) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server prints its first line, so a test's first connection comes
            // after the server's startup message.
            m_process.StandardOutput.ReadLine(); // "listening on port ..."
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener releases the port so the child process can bind it.
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            m_process.Kill();
            m_process.WaitForExit();
        }
    }
}
