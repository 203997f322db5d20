/*
 * Declares no members, so instances carry no data.
 */
namespace Quarebex.BE
{
    public class beGuiaRemisionObjv2
    {
    }
}
