/*
 * Plain reply telling whether a request was accepted, with a message.
 */
namespace MinoNia.Shared.Dto
{
    public class LoyaltyPlantResponse
    {
        public bool Accepted
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }
}
