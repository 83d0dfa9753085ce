/*
 * Picks the nearby locations from a supplied list, with the location service passed in on each
 * call.
 */
using System.Collections.Generic;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    public interface INearbyLocations
    {
        List<SingleLocationModel> GetAllNearbyLocations(List<SingleLocationModel> allLocations, ILocationService iLocationService);
    }
}
