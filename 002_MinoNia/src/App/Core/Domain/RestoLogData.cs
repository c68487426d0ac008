/*
 * Carries a restaurant's name and id plus a waiter's name as strings.
 */
namespace MinoNia.App.Core.Domain
{
    public class RestoLogData
    {
        public string RestoName { get; set; }
        public string RestoId { get; set; }
        public string WaiterName { get; set; }
    }
}
