// Stand-in for DevExtreme.AspNet.Data (not available here): the load options that the client's
// ASP.NET store (dx.aspnet.data.js) sends in the query string, bound by the binder below.
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Newtonsoft.Json.Linq;

namespace DevExtreme.AspNet.Data
{
    [ModelBinder(typeof(DataSourceLoadOptionsBinder))]
    public class DataSourceLoadOptions
    {
        public int Skip { get; set; }
        public int Take { get; set; }
        public bool RequireTotalCount { get; set; }
        public bool IsCountQuery { get; set; }
        // JSON arrays as the client sends them: [{selector, desc}], the filter expression, [{selector, summaryType}]
        public JArray Sort { get; set; }
        public JArray Filter { get; set; }
        public JArray TotalSummary { get; set; }
        // [{selector, desc}]: one level of grouping
        public JArray Group { get; set; }
    }

    public class DataSourceLoadOptionsBinder : IModelBinder
    {
        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            string Get(string name) => bindingContext.ValueProvider.GetValue(name).FirstValue;
            JArray GetJson(string name) => string.IsNullOrEmpty(Get(name)) ? null : JArray.Parse(Get(name));

            var options = new DataSourceLoadOptions
            {
                Skip = int.TryParse(Get("skip"), out var skip) ? skip : 0,
                Take = int.TryParse(Get("take"), out var take) ? take : 0,
                RequireTotalCount = bool.TryParse(Get("requireTotalCount"), out var rtc) && rtc,
                IsCountQuery = bool.TryParse(Get("isCountQuery"), out var icq) && icq,
                Sort = GetJson("sort"),
                Filter = GetJson("filter"),
                TotalSummary = GetJson("totalSummary"),
                Group = GetJson("group")
            };
            bindingContext.Result = ModelBindingResult.Success(options);
            return Task.CompletedTask;
        }
    }
}
