/*
 * Adds nothing to beFactura, so it carries exactly beFactura's members.
 */
namespace Quarebex.BE
{
    public class beBoleta : beFactura
    {
    }
}
