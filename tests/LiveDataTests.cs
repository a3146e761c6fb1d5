/*
 * Checks LiveData, which parses the server's pipe-separated status lines and derives the game
 * clock, the event list and display strings from the server time. At builds the data from a time
 * line plus any extra lines, so every case is set by a local time of the Day0 day.
 */
using System;
using System.Linq;
using Xunit;

namespace SELLEZO.Tests
{
    public class LiveDataTests
    {
        // Thursday 10 Dec 2026, 00:00 server local time, with the server two hours ahead of UTC.
        const long Day0 = 1796860800000L, Hour = 3600000L, Offset = 2 * Hour;

        // Server clock at the given local time of that day (ms past local midnight).
        static LiveData At(long localMs, string more = "")
        {
            // ServerMs is in UTC milliseconds, so the local time is turned into it by subtracting
            // the two-hour offset, which the line also gives as 120 minutes.
            return LiveData.Parse("time|" + (Day0 + localMs - Offset) + "|120|EET\n" + more);
        }

        [Fact]
        public void ParseReadsEveryLineAndDropsAMalformedOne()
        {
            // The boss line with only four fields is dropped while every other line is kept, and
            // error|db sets DbError.
            LiveData d = LiveData.Parse("time|1796860800000|120|EET\r\nonline|42\nboss|G|29001|Antharas|1796870000000\n" +
                "boss|R|25001|broken\nsiege|Aden|1796900000000\noly|20|0|7200000|1797000000000\nsched|Mon|20:00|Valakas\nerror|db");
            Assert.Equal(1796860800000L, d.ServerMs);
            Assert.Equal(120, d.OffsetMin);
            Assert.Equal("EET", d.Tz);
            Assert.Equal(42, d.Online);
            Assert.Equal("Antharas", Assert.Single(d.Bosses).Name);
            Assert.Equal(1796900000000L, Assert.Single(d.Sieges).Date);
            Assert.Equal(20, d.OlyHour);
            Assert.Equal(7200000L, d.OlyPeriodMs);
            Assert.Equal(1797000000000L, d.OlyEnd);
            Assert.Equal(new[] { "Mon", "20:00", "Valakas" }, Assert.Single(d.Schedule));
            Assert.True(d.DbError);
            // Without a time line, Parse gives null even when the other lines are fine.
            Assert.Null(LiveData.Parse("online|42\nerror|db"));
        }

        [Fact]
        public void AdenClockFromServerTime()
        {
            // 01:00:05 local is game 06:00: day.
            LiveData d = At(Hour + 5000);
            // Both cases fit ten real seconds per game minute: 3605 s gives 360, and 3504.3 s
            // gives 350.
            Assert.Equal(360, d.AdenMinutes());
            Assert.False(d.IsNight());
            // 00:58:24.3 local is game 05:50, 4.3 s into the minute: 10 game minutes to dawn, 96 s.
            d = At(3504300);
            Assert.Equal(350, d.AdenMinutes());
            // 350 is before 06:00, so it is night. Ten game minutes take 100 s, less the 4.3 s
            // already gone, which is 95.7 and comes to 96.
            Assert.True(d.IsNight());
            Assert.Equal(96, d.SecondsToSwitch());
        }

        [Fact]
        public void EventsLiveFirstThenByStart()
        {
            long now = Day0 + 20 * Hour + 30 * 60000 - Offset;   // 20:30 local
            // The oly window opens daily at 20:00 for 7200000 ms. The R boss Core, the past Baium
            // and the past Giran siege stay out of the list.
            LiveData d = At(20 * Hour + 30 * 60000,
                "oly|20|0|7200000|0\nboss|G|1|Antharas|" + (now + 2 * Hour) + "\nboss|G|2|Baium|" + (now - Hour) +
                "\nboss|R|3|Core|" + (now + Hour) + "\nsiege|Aden|" + (now + Hour) + "\nsiege|Giran|" + (now - Hour));
            var ev = d.Events();
            // The running Olympiad window comes first, then the rest by start: the Aden siege one
            // hour ahead, before Antharas two hours ahead.
            Assert.Equal(new[] { "Olympiad Matches", "Aden Castle Siege", "Antharas returns" }, ev.Select(e => e.Title));
            Assert.True(ev[0].Live);
            // Start and end are the window's own 20:00 and 22:00, not the time of the call.
            Assert.Equal(now - 30 * 60000, ev[0].Start);
            Assert.Equal(now - 30 * 60000 + 2 * Hour, ev[0].End);

            // An 18:00 window of one hour has closed by 20:30: tomorrow's comes next.
            LiveEvent oly = At(20 * Hour + 30 * 60000, "oly|18|0|3600000|0").Events().Single();
            Assert.False(oly.Live);
            // Tomorrow's 18:00 is 24 + 18 = 42 hours past local midnight of Day0.
            Assert.Equal(Day0 + 42 * Hour - Offset, oly.Start);
        }

        [Fact]
        public void CountdownWhenAndDuration()
        {
            // 90061000 ms is 1 day, 1 hour, 1 minute and 1 second, and a negative span shows as
            // zero.
            Assert.Equal("1d 01:01:01", LiveData.Countdown(90061000));
            Assert.Equal("01:01:01", LiveData.Countdown(3661000));
            Assert.Equal("00:00:00", LiveData.Countdown(-5));
            LiveData d = At(12 * Hour);
            // Within the week, When gives the weekday and time; ten days out, it gives day/month
            // and time.
            Assert.Equal("Fri 12:00", d.When(d.ServerMs + 24 * Hour));
            Assert.Equal("20/12 12:00", d.When(d.ServerMs + 240 * Hour));
            // Duration takes seconds and drops the remainder: 150 s is 2 min, and 3725 s is 1 h 2
            // min.
            Assert.Equal("<1 min", LiveData.Duration(59));
            Assert.Equal("2 min", LiveData.Duration(150));
            Assert.Equal("1 h 2 min", LiveData.Duration(3725));
        }
    }
}
