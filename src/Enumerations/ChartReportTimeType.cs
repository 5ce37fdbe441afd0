/*
 * Defines the daily, monthly and annual chart time types as enumeration members with ids 1, 2 and
 * 5. Each type widens an end date by one of its units, lists dates from a begin up to that widened
 * end in steps of that unit, and formats a label for a date. Callers widen the end with GetDateEnd
 * before asking for the list, so the list includes the chosen last period.
 */
using System;
using System.Collections.Generic;
using Moonlit;
using Moonlit.Domain;

namespace Sysato.AspNetCore.WebConsole.Enumerations;

[TypeAlias("reportTimeType")]
public abstract class ChartReportTimeType(int id, string name) : Enumeration(id, name)
{
    public static ChartReportTimeType Daily = new DailyChartReportTimeType();

    public static ChartReportTimeType Monthly = new MonthlyChartReportTimeType();

    public static ChartReportTimeType Annual = new AnnualChartReportTimeType();

    /// <summary>
    /// The end is already widened by GetDateEnd, so each time type stops before the day, month or
    /// year that holds it, whatever the time of day or day of the month.
    /// </summary>
    public abstract IEnumerable<DateTime> GetDateList(DateTime begin, DateTime end);

    public abstract string FormatLabel(in DateTime date);

    public abstract DateTime GetDateEnd(DateTime dateEnd);

    public class AnnualChartReportTimeType() : ChartReportTimeType(5, "年报")
    {
        public override IEnumerable<DateTime> GetDateList(DateTime begin, DateTime end)
        {
            var date = begin;

            // Only years are compared: begin 2021 with an end of 2023, widened to 2024, gives
            // 2021, 2022 and 2023.
            while (date.Year < end.Year)
            {
                yield return date;
                date = date.AddYears(1);
            }
        }

        public override string FormatLabel(in DateTime date)
        {
            return date.ToString("yyyy") + "年";
        }

        public override DateTime GetDateEnd(DateTime dateEnd)
        {
            return dateEnd.AddYears(1);
        }
    }

    public class DailyChartReportTimeType() : ChartReportTimeType(1, "日报")
    {
        public override IEnumerable<DateTime> GetDateList(DateTime begin, DateTime end)
        {
            var date = begin;

            // Begin 1st with end 3rd widened to the 4th gives the 1st, 2nd and 3rd.
            while (date.Date < end.Date)
            {
                yield return date;
                date = date.AddDays(1);
            }
        }

        public override string FormatLabel(in DateTime date)
        {
            return date.ToString("yyyy-MM-dd");
        }

        public override DateTime GetDateEnd(DateTime dateEnd)
        {
            return dateEnd.AddDays(1);
        }
    }

    public class MonthlyChartReportTimeType() : ChartReportTimeType(2, "月报")
    {
        public override IEnumerable<DateTime> GetDateList(DateTime begin, DateTime end)
        {
            var date = begin;

            // Tuples compare year first, then month. Begin 2024-11-15 with the end widened to
            // 2025-03-01 gives 2024-11-15, 2024-12-15, 2025-01-15 and 2025-02-15. AddMonths clamps
            // the day, so begin 2024-01-31 continues 2024-02-29, 2024-03-29.
            while ((date.Year, date.Month).CompareTo((end.Year, end.Month)) < 0)
            {
                yield return date;
                date = date.AddMonths(1);
            }
        }

        public override string FormatLabel(in DateTime date)
        {
            return date.ToString("yyyy-MM");
        }

        public override DateTime GetDateEnd(DateTime dateEnd)
        {
            return dateEnd.AddMonths(1);
        }
    }
}
