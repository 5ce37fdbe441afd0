using System.Collections.Generic;
using Newtonsoft.Json;

namespace Sysato.AspNetCore.WebConsole.Dtos;

/// <summary>
/// One chart entry whose dictionary entries hold per-series amounts, alongside its own label and
/// value. JSON shows the label, the value and the entries side by side.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class ChartReportSeries : Dictionary<string, decimal>
{
    [JsonProperty]
    public string Label { get; set; }

    [JsonProperty]
    public decimal Value { get; set; }

    [JsonExtensionData]
    private IDictionary<string, object> Series => this.ToDictionary(x => x.Key, x => (object)x.Value);
}
