/*
 * Maps each row of a comma-delimited file, read with FileHelpers, to a company record, skipping
 * blank lines and the first (header) line.
 */
using FileHelpers;
namespace FindBusinessesByRate
{
    [DelimitedRecord(",")]
    [IgnoreEmptyLines()]
    [IgnoreFirst(1)]
    public class Company
    {
        [FieldOrder(1)]
        [FieldQuoted(QuoteMode.OptionalForBoth)]

        public string Name { get; set; }
        [FieldOrder(2)]
        public string Phone { get; set; }
        [FieldOrder(3)]
        [FieldQuoted(QuoteMode.OptionalForBoth)]

        public string Address { get; set; }
        /// <summary>
        /// Rating is kept as text, so comparing rates needs parsing first.
        /// </summary>
        [FieldOrder(4)]

        public string Rating { get; set; }
        [FieldOrder(5)]

        public string NumberOfReviews { get; set; }

        public Company()
        {

        }
    }
}
