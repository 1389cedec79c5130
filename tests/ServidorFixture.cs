/*
 * Starts KRlParamServer.exe under mono on a port picked once, collects every line the process
 * writes to standard output, and lets tests wait for a given line through Imprimio. Reiniciar
 * kills the process and starts another on the same port, so clients keep their address but lose
 * their sessions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace KRlParamBD.Tests
{
    /// <summary>
    ///     Arranca el servidor sustituto (stubs/KRlParamServer) con mono en un puerto libre de esta maquina
    /// </summary>
    public class ServidorFixture : IDisposable
    {
        /// <summary>
        /// Picked once per fixture and reused by each restart.
        /// </summary>
        public readonly string Puerto = PuertoLibre();
        private readonly List<string> g_lineas = new List<string>();
        private Process g_proceso;

        public ServidorFixture()
        {
            Iniciar();
        }

        public static string PuertoLibre()
        {
            TcpListener wEscucha = new TcpListener(IPAddress.Loopback, 0);
            wEscucha.Start();
            int wPuerto = ((IPEndPoint)wEscucha.LocalEndpoint).Port;
            wEscucha.Stop();
            return wPuerto.ToString();
        }

        private void Iniciar()
        {
            // Clearing first keeps Imprimio from matching lines printed by the killed process.
            lock (g_lineas) g_lineas.Clear();
            g_proceso = new Process();
            g_proceso.StartInfo = new ProcessStartInfo("mono", "KRlParamServer.exe " + Puerto)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // Lines arrive on another thread, hence the lock; Data is null when the stream closes,
            // which Imprimio skips.
            g_proceso.OutputDataReceived += (s, e) => { lock (g_lineas) g_lineas.Add(e.Data); };
            g_proceso.Start();
            g_proceso.BeginOutputReadLine();
            // Construction fails if the startup line does not appear within 10 s.
            if (!Imprimio("escuchando en net.tcp://localhost:" + Puerto))
                throw new InvalidOperationException("El servidor sustituto no arranco");
        }

        public void Reiniciar()
        {
            Dispose();
            Iniciar();
        }

        /// <summary>
        ///     Espera hasta 10 s a que el servidor imprima una linea que contenga el texto
        /// </summary>
        public bool Imprimio(string pStTexto)
        {
            // 100 tries 100 ms apart make the 10 s limit.
            for (int i = 0; i < 100; i++)
            {
                lock (g_lineas)
                {
                    if (g_lineas.Any(l => l != null && l.Contains(pStTexto)))
                        return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            g_proceso.Kill();
            // Waiting for exit makes sure the old process is gone before Iniciar starts another on
            // the same port.
            g_proceso.WaitForExit();
        }
    }
}
