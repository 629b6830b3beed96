/*
 * Pairs a status text with a message, both set by the constructor and still settable afterward.
 */
namespace Models.Authorization_Net
{
    public class ValidationApiResponse
    {
        public ValidationApiResponse(string status, string message)
        {
            Status = status;
            Message = message;
        }

        public string Status { get; set; }
        public string Message { get; set; }
    }
}
