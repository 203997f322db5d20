/*
 * User account record keyed by Usua_IdUsuario and Emis_IdEmisor; Usua_Clave is held as raw bytes,
 * alongside names, email, a restore flag with its date, a short status and an image.
 */
using System;

namespace Quarebex.BE
{
    public class beUsuario
    {
        // Clave
        public string Usua_IdUsuario { get; set; }
        public string Emis_IdEmisor { get; set; }
        // CCabe
        public byte[] Usua_Clave { get; set; }
        public string Usua_Nombres { get; set; }
        public string Usua_Paterno { get; set; }
        public string Usua_Materno { get; set; }
        public string Usua_Correo { get; set; }
        public bool Usua_RestauroClave { get; set; }
        public DateTime Usua_FechaRestauroClave { get; set; }
        public short Usua_Estado { get; set; }
        public beImagen Imagen { get; set; }  
    }
}
