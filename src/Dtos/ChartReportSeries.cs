using System.Collections.Generic;

namespace Sysato.AspNetCore.WebConsole.Dtos;

/// <summary>
/// One chart entry whose dictionary entries hold per-series amounts, alongside its own label and
/// value.
/// </summary>
public class ChartReportSeries : Dictionary<string, decimal>
{
    public string Label { get; set; }

    public decimal Value { get; set; }
}
