using Drarodor.Rest.Entity;

namespace Drarodor.Rest.Result
{
    /// <summary>
    /// One page of contacts; a result is a success unless the call marks it failed.
    /// </summary>
    public class GetContactsResult
    {
        public GetContactsResult()
        {
            Success = true;
        }

        public RalsaLiaContacts Contacts { get; set; }

        public bool Success { get; set; }

        public string Error { get; set; }

        public bool IsSuccess()
        {
            return Success;
        }
    }
}
