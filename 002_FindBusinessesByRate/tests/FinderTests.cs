/*
 * Runs the scraper end to end for each source against the local search server, through a
 * Settings.txt written beside the test binaries, and checks the CSV it produces.
 */
using System;
using System.IO;
using System.Linq;
using FileHelpers;
using Xunit;

namespace FindBusinessesByRate.Tests
{
    public class FinderTests
    {
        static FinderTests()
        {
            // The port that App.config's search addresses name
            SearchSites.Program.Start(8931);
        }

        [Theory]
        [InlineData("Google")]
        [InlineData("Yelp")]
        public void WritesTheBusinessesWithinBothRanges(String source)
        {
            // A fresh folder for each run, so a Businesses.csv left by an earlier run can't pass
            // the check.
            var output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(output);
            // Ratings 4.0 to 4.5, reviews 10 to 2000, the word plumber, and the source as the
            // ninth line; the eighth line is not read.
            File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.txt"),
                new[] { "/usr/bin", output, "4.0", "4.5", "10", "2000", "plumber", "KEY", source });

            Program.Main();

            var companies = new FileHelperEngine<Company>().ReadFile(Path.Combine(output, Program.OutputFileName));
            Assert.Equal(new[] { "Bound Plumbing", "Smith, Jones & Co Plumbers", "Top Bound Plumbing" }, companies.Select(c => c.Name));
            var company = companies[1];
            Assert.Equal(new[] { "(555) 010-1002", "3 Pipe St, Suite 4, Springfield", "4.2", "1204" },
                new[] { company.Phone, company.Address, company.Rating, company.NumberOfReviews });
        }
    }
}
