/*
 * Contact record of strings: first and last name, email, telephone and Whatsapp, each null until
 * set.
 */
namespace Quarebex.BE
{
    public class beAsesorComercial
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string Whatsapp { get; set; }
    }
}
