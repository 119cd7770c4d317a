/*
 * Payload of a beans_add_sync message: the amount added and the new total.
 */
namespace GARTALIO.Entities
{
    public class XSBeansChangedResultData
    {
        public int addAmount;

        public int userAmount;
    }
}
