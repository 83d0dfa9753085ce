/*
 * A generic result wrapper pairing a data payload with success and error flags.
 */
namespace Landatra.Mobile.Core.Standard.Common
{
    public class ResponseModel<T>
    {
        public T Data { get; set; }
        public bool IsSuccess { get; set; }
        public bool HasError { get; set; }
    }
}
