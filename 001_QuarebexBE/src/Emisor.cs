/*
 * Holds issuer strings (RUC, razon social, address, phone, rubro, PFX path and key, SUNAT user and
 * key, valida) plus the issuer's Sucursal, all null until set.
 */
namespace Quarebex.BE
{
    public class Emisor
    {
        public string rucEmisor { get; set; }
        public string razonsocialEmisor { get; set; }
        public string direccionEmisor { get; set; }
        public string telefonoEmisor { get; set; }
        public string rubroEmisor { get; set; }
        public string rutapfxEmisor { get; set; }
        public string clavepfxEmisor { get; set; }
        public string usuarioSunatEmisor { get; set; }
        public string claveSunatEmisor { get; set; }
        public string valida { get; set; }
        public Sucursal sucursalEmisor { get; set; }
    }
}
