/*
 * Checks the L text lookups in English and Greek, and the Greek upper-casing.
 */
using System;
using Xunit;

namespace SELLEZO.Tests
{
    public class LTests
    {
        [Fact]
        public void TextInBothLanguages()
        {
            try
            {
                Assert.Equal("PLAY", L.T("play"));
                Assert.Equal("5 min", L.F("min", 5));
                Assert.Equal("Mon", L.Day(DayOfWeek.Monday));
                // L.Lang is static and shared by every test, so the finally block puts it back to
                // 0 even when an assertion fails.
                L.Lang = 1;
                Assert.Equal("ΠΑΙΞΕ", L.T("play"));
                Assert.Equal("5 λεπτά", L.F("min", 5));
                Assert.Equal("Δευ", L.Day(DayOfWeek.Monday));
                // A key with no text comes back unchanged.
                Assert.Equal("no_such_key", L.T("no_such_key"));
            }
            finally { L.Lang = 0; }
        }

        [Fact]
        public void UpperDropsStressAndEndsWithCapitalSigma()
        {
            // Upper removes the stress marks and turns the final ς into Σ.
            Assert.Equal("ΕΛΕΓΧΟΣ", L.Upper("έλεγχος"));
            Assert.Equal("ΠΑΙΞΕ ΟΜΩΣ", L.Upper("Παίξε όμως"));
        }
    }
}
