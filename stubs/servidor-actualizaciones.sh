#!/usr/bin/env bash
# Stand-in del servidor de actualizaciones: arma descargas/actualizacion.zip con DoctorHub.exe
# (stubs/DoctorHub.cs) y un doctorhub.db propio, y lo sirve en http://127.0.0.1:8000/.
set -eu
cd "$(dirname "$0")"
mkdir -p servidor/paquete servidor/descargas
mcs -out:servidor/paquete/DoctorHub.exe DoctorHub.cs
echo "base de datos del servidor" > servidor/paquete/doctorhub.db
rm -f servidor/descargas/actualizacion.zip
(cd servidor/paquete && python3 -m zipfile -c ../descargas/actualizacion.zip DoctorHub.exe doctorhub.db)
cd servidor
exec python3 -m http.server 8000 --bind 127.0.0.1
