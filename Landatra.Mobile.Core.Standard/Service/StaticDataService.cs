/*
 * Fetches the about-us and feedback links through IHttpService and stores them in
 * IStaticLinksRepository; the getters read only from the repository and never touch the network.
 * Every method catches any exception and writes it to the console, so a failure shows up as a null
 * link rather than an error.
 */
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Model;
using System;

namespace Landatra.Mobile.Core.Standard.Service
{
    public class StaticDataService : IStaticDataService
    {
        private readonly IHttpService _httpService;
        private readonly IStaticLinksRepository _staticLinksRepository;
        public StaticDataService(IHttpService httpService, IStaticLinksRepository staticLinksRepository)
        {
            _httpService = httpService;
            _staticLinksRepository = staticLinksRepository;
        }

        /// <summary>
        /// Because this is async void, the caller gets control back at the first await, and
        /// exceptions are caught here since none can reach the caller.
        /// </summary>
        public async void DownloadStaticLinks()
        {
            try
            {
                // Uses the Get overload without a token argument, which adds the stored Bearer
                // token when one exists and throws NoInterntException when offline; that exception
                // is caught below.
                var links = await _httpService.Get<StaticLinks>(ApiConstant.GetStaticLinks);
                // A null result, such as a JSON body of null, leaves any previously stored links
                // unchanged.
                if (links != null)
                {
                    await _staticLinksRepository.AddStaticLinks(links);
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("~~Error : {0}",ex);
            }
          
        }

        public string GetAboutUsLink()
        {
            try
            {
                // A synchronous read; the method returns null when nothing has been stored or when
                // the repository read throws.
                var links = _staticLinksRepository.GetStaticLinks();
                if (links != null)
                {
                    return links.AboutUsLink;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("~~Error : {0}", ex);
            }
            return null;
        }

        public string GetFeebackLink()
        {
            try
            {
                var links = _staticLinksRepository.GetStaticLinks();
                if (links != null)
                {
                    return links.FeedbackLink;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("~~Error : {0}", ex);
            }
            return null;
        }
    }
}
