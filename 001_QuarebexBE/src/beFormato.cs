/*
 * Presentation settings for a format: style, color, view and view name, a DLL name and a logo, all
 * strings.
 */
using System;

namespace Quarebex.BE
{
    public class beFormato
    {
        public String Estilo { get; set; }
        public String Color { get; set; }
        public string Vista { get; set; }
        public string VistaName { get; set; }
        public string NombreDll { get; set; }
        public string Logo { get; set; }
    }
}
