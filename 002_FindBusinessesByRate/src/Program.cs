/*
 * Reads its settings from Settings.txt beside the executable, opens a search page in headless
 * Chrome, scrapes the result cards in either Google's or Yelp's layout, and writes the businesses
 * whose rating and review count both fall within inclusive bounds to Businesses.csv with a header
 * row. The source setting picks both the search address, taken from the app settings, and the
 * reader that parses the page. Text and Number turn missing elements into empty text and "0", so a
 * card that lacks a field still reaches the filter, with a rating or count of zero.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FileHelpers;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;

namespace FindBusinessesByRate
{
    public static class Program
    {
        public const String OutputFileName = "Businesses.csv";

        private const String Google = "Google";
        private const String Yelp = "Yelp";

        public static void Main()
        {
            // One setting a line, as the launcher saves them
            var settings = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.txt"));
            var driverFolder = settings[0].Trim();
            var outputFolder = settings[1].Trim();
            var minimumRating = decimal.Parse(settings[2].Trim());
            var maximumRating = decimal.Parse(settings[3].Trim());
            var minimumReviews = int.Parse(settings[4].Trim());
            var maximumReviews = int.Parse(settings[5].Trim());
            var search = settings[6].Trim();
            // Index 7 is not read; index 8 picks the source, so eight lines or a blank ninth line
            // fall back to Google.
            var source = settings.Length > 8 && settings[8].Trim() != String.Empty ? settings[8].Trim() : Google;

            var options = new ChromeOptions();
            options.AddArgument("--headless");
            // Chrome won't start as root, as in containers, without this
            options.AddArgument("--no-sandbox");
            using (var driver = new ChromeDriver(ChromeDriverService.CreateDefaultService(driverFolder), options))
            {
                // The app setting is looked up as the source plus "SearchUrl", such as
                // "YelpSearchUrl", and any {0} in it gets the escaped search, so "plumber shop"
                // becomes "plumber%20shop".
                driver.Navigate().GoToUrl(String.Format(ConfigurationManager.AppSettings[source + "SearchUrl"], Uri.EscapeDataString(search)));
                // Any source other than "Yelp" is read with the Google layout, though its address
                // still comes from its own key.
                var companies = source == Yelp ? ReadYelp(driver) : ReadGoogle(driver);

                var kept = companies.Where(c =>
                {
                    // Number gives a dot decimal such as "4.2", hence the invariant culture; with
                    // bounds 4.0 to 4.5 it is kept, as are 4.0 and 4.5 themselves.
                    var rating = decimal.Parse(c.Rating, CultureInfo.InvariantCulture);
                    var reviews = int.Parse(c.NumberOfReviews);
                    return rating >= minimumRating && rating <= maximumRating && reviews >= minimumReviews && reviews <= maximumReviews;
                }).ToList();

                var engine = new FileHelperEngine<Company>();
                engine.HeaderText = engine.GetFileHeader();
                engine.WriteFile(Path.Combine(outputFolder, OutputFileName), kept);
            }
        }

        private static List<Company> ReadGoogle(IWebDriver driver)
        {
            return driver.FindElements(By.CssSelector("div[role='article']")).Select(card => new Company
            {
                Name = card.GetAttribute("aria-label"),
                Phone = Text(card, ".UsdlK"),
                Address = Text(card, ".W4Efsd"),
                Rating = Number(Text(card, ".MW4etd")),
                NumberOfReviews = Number(Text(card, ".UY7F9"))
            }).ToList();
        }

        private static List<Company> ReadYelp(IWebDriver driver)
        {
            return driver.FindElements(By.CssSelector("[data-testid='serp-ia-card']")).Select(card => new Company
            {
                Name = Text(card, "h3 a"),
                Phone = Text(card, "[data-testid='phone']"),
                Address = Text(card, "address"),
                Rating = Number(card.FindElements(By.CssSelector("[role='img'][aria-label]")).Select(e => e.GetAttribute("aria-label")).FirstOrDefault()),
                NumberOfReviews = Number(Text(card, ".reviewCount"))
            }).ToList();
        }

        private static String Text(ISearchContext card, String selector)
        {
            return card.FindElements(By.CssSelector(selector)).Select(e => e.Text.Trim()).FirstOrDefault() ?? String.Empty;
        }

        /// <summary>
        /// The first number in a text such as "4.5 star rating" or "(1,204)"; "0" where there is none.
        /// </summary>
        private static String Number(String text)
        {
            // Commas are removed before matching so that a thousands separator doesn't end the
            // number early: "(1,204)" gives 1204, not 1.
            var match = Regex.Match((text ?? String.Empty).Replace(",", String.Empty), @"\d+(\.\d+)?");
            return match.Success ? match.Value : "0";
        }
    }
}
