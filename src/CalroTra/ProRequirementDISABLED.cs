/*
 * Defines an authorization filter, the attribute that attaches it to controllers or actions, and a
 * plain class holding license fields.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json;

namespace CalroTra
{
    public class licenseDataClass
    {
        public string product { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public int license { get; set; }
        public string token { get; set; }
    }
    
    // This filter is added to the pages with ProRequirement atribute    
    public class ProRequirementDISABLEDFilter : IAuthorizationFilter
    {
        public ProRequirementDISABLEDFilter()
        {
        }

        /// <summary>
        /// The body is empty, so the filter sets no result and the request goes on as if the
        /// attribute were absent.
        /// </summary>
        public void OnAuthorization(AuthorizationFilterContext context)
        {
        }
    }

    public class ProRequirementDISABLEDAttribute : TypeFilterAttribute
    {
        /// <summary>
        /// TypeFilterAttribute creates the filter instance through the service provider for each
        /// use.
        /// </summary>
        public ProRequirementDISABLEDAttribute() : base(typeof(ProRequirementDISABLEDFilter))
        {
        }
    }
    
    
}
