/*
 * Plain data classes for a nonconformity record: a date, a list of reasons and supporting text,
 * plus a nested remediation object. The remediation holds a status, an indicator and a list of
 * note entries, each with its own document type, series, number, reasons and text. The date setter
 * is the only logic.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class BeDisconformidadSunat
    {
        private DateTime? fecDisconformidad;
        public DateTime? FecDisconformidad
        {
            get => fecDisconformidad;

            set
            {
                // The Kind is relabeled as UTC without shifting the clock value, so a local 10:00
                // stays 10:00 but is then read as UTC. Null stays null.
                fecDisconformidad = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
            }
        }
        public List<String> Motivos { get; set; }
        public String Sustento { get; set; }
        public BeSubsanacion Subsanacion { get; set; }
    }

    public class BeSubsanacion
    {
        public Nullable<int> Estado { get; set; }
        public Nullable<int> Indicador { get; set; }
        public List<BeNotasSubsanacion> Notas { get; set; }
    }


    public class BeNotasSubsanacion
    {
        public Nullable<int> Estado { get; set; }
        public String Error { get; set; }
        public String TipoDoc { get; set; }
        public String Serie { get; set; }
        public Nullable<int> Numero { get; set; }
        public List<String> Motivos { get; set; }
        public String Sustento { get; set; }
        public String Tiket { get; set; }
    }
}
