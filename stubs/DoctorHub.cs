// Stand-in de DoctorHub.exe, el programa principal que el actualizador reinicia.
// Solo dice que arrancó y desde qué carpeta.
using System;

namespace DoctorHub
{
    internal static class Program
    {
        static void Main()
        {
            Console.WriteLine("DoctorHub iniciado en " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
