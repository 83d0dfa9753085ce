using System.Collections.Generic;

namespace Landatra.Mobile.Core.Standard.Model
{
    /// <summary>
    /// Error body shape read by HttpService for non-OK responses.
    /// </summary>
    public class ServerError
    {
        public List<string> Message { get; set; }

        public string GetErros
        {
            get
            {
                // A body without Message gives an empty text.
                return string.Join(",",Message ?? new List<string>());
            }
        }
    }
}
