namespace Quarebex.BE
{
    public class beRUC
    {
    }
}
