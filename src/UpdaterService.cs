/*
 * Downloads an update archive, waits until the main program's process has ended, extracts the
 * archive to a temporary folder and copies its files over the application folder, then starts the
 * main executable again. Progress is reported by setting the text of the label passed in, so the
 * caller must be on that label's UI thread. Any exception ends the run with a message box and a
 * false result, while true means every step finished.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DoctorHubUpdater
{
    public class UpdaterService
    {
        private readonly string rutaBase = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// When the environment variable is set, it overrides the built-in download address.
        /// </summary>
        private readonly string urlZip = Environment.GetEnvironmentVariable("DOCTORHUB_URL_ZIP") ?? "https://updates.example/descargas/actualizacion.zip";
        private readonly string zipPath;
        private readonly string targetPath;

        public UpdaterService()
        {
            zipPath = Path.Combine(rutaBase, "update", "actualizacion.zip");
            targetPath = rutaBase;
        }

        public async Task<bool> AplicarActualizacionAsync(Label lblEstado)
        {
            try
            {
                // 1. Descargar el ZIP
                lblEstado.Text = "Descargando actualización...";
                // The download folder must exist before WriteAllBytes, which does not create
                // directories.
                Directory.CreateDirectory(Path.Combine(rutaBase, "update"));

                using (HttpClient client = new HttpClient())
                {
                    var datos = await client.GetByteArrayAsync(urlZip);
                    File.WriteAllBytes(zipPath, datos);
                }

                // 2. Esperar cierre de DoctorHub.exe
                lblEstado.Text = "Esperando cierre de DoctorHub...";

                // Esperamos 3 segundos para permitir cierre voluntario del programa principal,
                // y después hasta que se haya cerrado
                await Task.Delay(3000);
                // Polls every 500 ms until no process with that name remains, with no time limit,
                // so the loop waits as long as the program stays open.
                while (Process.GetProcessesByName("DoctorHub").Length > 0)
                    await Task.Delay(500);

                // 3. Extraer a carpeta temporal
                string extractPath = Path.Combine(Path.GetTempPath(), "DoctorHubUpdate");

                // ExtractToDirectory throws when a target file already exists, so leftovers from
                // an earlier run are removed first.
                if (Directory.Exists(extractPath))
                    Directory.Delete(extractPath, true);

                lblEstado.Text = "Extrayendo archivos...";
                ZipFile.ExtractToDirectory(zipPath, extractPath);

                // 4. Reemplazo de archivos (excepto la base de datos)
                lblEstado.Text = "Reemplazando archivos...";
                foreach (string file in Directory.GetFiles(extractPath))
                {
                    string nombre = Path.GetFileName(file);

                    // NO tocar la base de datos real
                    if (nombre.Equals("doctorhub.db", StringComparison.OrdinalIgnoreCase))
                        continue;

                    string destino = Path.Combine(targetPath, nombre);

                    // Passing true lets each extracted file overwrite the installed file of the
                    // same name.
                    File.Copy(file, destino, true);
                }

                lblEstado.Text = "Actualización completada.";
                await Task.Delay(1500);

                // 5. Reiniciar DoctorHub.exe
                lblEstado.Text = "Iniciando DoctorHub...";
                string exePath = Path.Combine(targetPath, "DoctorHub.exe");

                if (File.Exists(exePath))
                    Process.Start(exePath);

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error durante la actualización:\n" + ex.Message,
                    "DoctorHubUpdater", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }
        }
    }
}
