/*
 * Checks that `Translate` texts follow the static `Translate.Culture`. English and Russian give
 * different non-empty texts, French falls back to the English text, and a format placeholder takes
 * its argument.
 */
using System.Globalization;
using MinoNia.App.Core.Resources;
using Xunit;

namespace MinoNia.Tests
{
    public class TranslateTests
    {
        [Fact]
        public void Texts_follow_the_chosen_language_and_format_their_argument()
        {
            // The culture is shared static state, so it is saved here and restored in `finally`
            // for the other tests.
            var before = Translate.Culture;
            try
            {
                Translate.Culture = CultureInfo.GetCultureInfo("en");
                var english = Translate.enter_pin;
                var sent = string.Format(Translate.logs_send_sucessufully, "AB12C");
                Translate.Culture = CultureInfo.GetCultureInfo("ru");
                var russian = Translate.enter_pin;
                Translate.Culture = CultureInfo.GetCultureInfo("fr");
                // French has no texts of its own, so `enter_pin` matches the English one.
                var fallback = Translate.enter_pin;

                Assert.False(string.IsNullOrEmpty(english));
                Assert.False(string.IsNullOrEmpty(russian));
                Assert.NotEqual(english, russian);
                Assert.Equal(english, fallback);
                Assert.Contains("AB12C", sent);
            }
            finally
            {
                Translate.Culture = before;
            }
        }
    }
}
