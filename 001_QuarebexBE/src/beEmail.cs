/*
 * Email data holders. beEmail mixes event-report fields (date, evento, reason) with send-request
 * fields (mensaje, saludo, attachments, recipients), and beEmailEstadistica holds daily counters.
 * beDestinatario and beAdjunto are list items, and every counter is a string, so totals need
 * parsing.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beEmail
    {
        public string date { get; set; }
        public string email { get; set; }
        public string subject { get; set; }
        public string tag { get; set; }
        public string evento { get; set; }
        public string reason { get; set; }
        public string html { get; set; }
        
        public string mensaje { get; set; }
        public string saludo { get; set; }
        /// <summary>
        /// Both lists are null by default, so code that iterates them must assign or check them
        /// first.
        /// </summary>
        public List<beAdjunto> Adjunto { get; set; }
        public List<beDestinatario> Destinatarios { get; set; }
    }
    public class beEmailEstadistica
    {
        public string date { get; set; }
        public string requests { get; set; }
        public string hardbounces { get; set; }
        public string softbounces { get; set; }
        public string delivered { get; set; }
        public string opens { get; set; }
        public string blocked { get; set; }
        public string invalid { get; set; }
        public string unsubscribed { get; set; }
        public string spamReports { get; set; }
    }

    public class beDestinatario
    {
        public string nombre { get; set; }
        public string email { get; set; }
    }
    public class beAdjunto
    {
        public string Nombre { get; set; }
        /// <summary>
        /// Data carries the attachment content as a string, and its encoding is not set here.
        /// </summary>
        public string Data { get; set; }
    }
}
