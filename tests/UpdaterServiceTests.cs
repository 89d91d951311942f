/*
 * Tests the update path end to end. It builds a zip in memory and serves it once from a local HTTP
 * listener. The service finds it through an environment variable. The test then checks the copied
 * file, the kept database, the closed process and the final status text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace DoctorHubUpdater.Tests
{
    public class UpdaterServiceTests
    {
        [Fact(Timeout = 30000)]
        public async Task AplicarActualizacion_CopiaLosArchivosYConservaLaBaseDeDatos()
        {
            string rutaBase = AppDomain.CurrentDomain.BaseDirectory;
            // The local database text differs from the zip's copy, so the final assertion can tell
            // it was kept. Deleting nuevo.txt first means it can only reappear through the update.
            File.WriteAllText(Path.Combine(rutaBase, "doctorhub.db"), "base local");
            File.Delete(Path.Combine(rutaBase, "nuevo.txt"));

            byte[] zip;
            using (var memoria = new MemoryStream())
            {
                using (var archivo = new ZipArchive(memoria, ZipArchiveMode.Create))
                {
                    foreach (var (nombre, contenido) in new[] { ("nuevo.txt", "archivo nuevo"), ("doctorhub.db", "base del servidor") })
                    {
                        using (var escritor = new StreamWriter(archivo.CreateEntry(nombre).Open(), Encoding.UTF8))
                            escritor.Write(contenido);
                    }
                }
                zip = memoria.ToArray();
            }

            // Binding port 0 lets the system pick a free port, which is released right away for
            // the HttpListener.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();

            using (var servidor = new HttpListener())
            {
                servidor.Prefixes.Add("http://127.0.0.1:" + puerto + "/");
                servidor.Start();
                var servir = Task.Run(async () =>
                {
                    // Answers only one request, whatever its path, with the zip bytes.
                    var contexto = await servidor.GetContextAsync();
                    contexto.Response.OutputStream.Write(zip, 0, zip.Length);
                    contexto.Response.Close();
                });
                Environment.SetEnvironmentVariable("DOCTORHUB_URL_ZIP", "http://127.0.0.1:" + puerto + "/descargas/actualizacion.zip");

                // Stops the Label from installing a Windows Forms synchronization context, so
                // awaits do not wait on a message loop that never runs.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                var lblEstado = new Label();
                // DoctorHub sigue abierto más de 3 segundos
                string doctorHub = Path.Combine(Path.GetTempPath(), "DoctorHub");
                // Copying sleep under the name DoctorHub and running it for 6 seconds gives a live
                // process that must have exited when the update returns.
                File.Copy("/bin/sleep", doctorHub, true);
                var abierto = Process.Start(doctorHub, "6");
                bool ok = await new UpdaterService().AplicarActualizacionAsync(lblEstado);
                await servir;

                Assert.True(ok);
                Assert.True(abierto.HasExited);
                Assert.Equal("archivo nuevo", File.ReadAllText(Path.Combine(rutaBase, "nuevo.txt")));
                Assert.Equal("base local", File.ReadAllText(Path.Combine(rutaBase, "doctorhub.db")));
                Assert.Equal("Iniciando DoctorHub...", lblEstado.Text);
            }
        }
    }
}
