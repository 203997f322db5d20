namespace Quarebex.BE
{
    public class beComandaDetalle
    {
    }
}
