/*
 * Turns a begin date, an end date and a time type id into an end bound, a list of chart dates and
 * labels. Each step is delegated to the ChartReportTimeType whose id matches TimeType, which
 * defaults to daily.
 */
using System;
using System.Collections.Generic;
using Sysato.AspNetCore.WebConsole.Enumerations;
using Moonlit.Domain;

namespace Sysato.AspNetCore.WebConsole.Dtos;

public class ChartReportTimeFilterInput
{
    public DateTime DateBegin { get; set; }
    public DateTime DateEnd { get; set; }

    public DateTime GetDateBegin()
    {
        return DateBegin;
    }

    public DateTime GetDateEnd()
    {
        // Widens the end by one unit of the time type, so the chosen last day, month or year is
        // included.
        return GetReportTimeType().GetDateEnd(DateEnd);
    }

    public IEnumerable<DateTime> GetDateList()
    {
        return GetReportTimeType().GetDateList(GetDateBegin(), GetDateEnd());
    }

    private ChartReportTimeType GetReportTimeType()
    {
        return Enumeration.FromValue<ChartReportTimeType>(TimeType);
    }

    public string FormatLabel(DateTime date)
    {
        return GetReportTimeType().FormatLabel(date);
    }

    public int TimeType { get; set; } = ChartReportTimeType.Daily.Id;
}
