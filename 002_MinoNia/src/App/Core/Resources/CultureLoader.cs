/*
 * Picks the culture stored in Translate.Culture and reports it to analytics.
 * LoadAppropriateCulture applies a saved language code from Preferences if there is one. It then
 * falls back to the first supported language when the active culture's two-letter code is not in
 * the list. SaveCulture stores a new code and reruns that load. The CurrentCulture getter fills
 * Translate.Culture from the device UI culture when it is still empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;

namespace MinoNia.App.Core.Resources
{
    public static class CultureLoader
    {
        /// <summary>
        /// Order matters: SupportedCultures.First() is the fallback, so the first entry, "en", is
        /// the default language.
        /// </summary>
        private static readonly List<string> _supportedLanguages = new List<string>()
        {
            "en",
            "ru",
            "uk",
            "lv",
            "lt",
            "ro",
            "fr",
            "it",
            "tr"
        };

        private const string _preferenceLangKey = "Language";

        public static IEnumerable<CultureInfo> SupportedCultures =>
            _supportedLanguages.Select(CultureInfo.GetCultureInfo);

        public static CultureInfo CurrentCulture
        {
            get
            {
                var lang = Translate.Culture;

                if (lang == null)
                {
                    // Parent turns a specific culture such as a regional variant into its neutral
                    // language, which matches the two-letter list; a neutral culture is kept.
                    lang = CultureInfo.CurrentUICulture.IsNeutralCulture ? CultureInfo.CurrentUICulture : CultureInfo.CurrentUICulture.Parent;
                    Translate.Culture = lang;
                }

                return lang;
            }
        }
        
        public static string ToNativeLanguageTitleCase(this CultureInfo culture) =>
            culture.TextInfo.ToTitleCase(culture.NativeName);

        internal static void LoadAppropriateCulture()
        {
            var preferedLanguageCode = Preferences.Get(_preferenceLangKey, null);
            if (preferedLanguageCode != null)
                Translate.Culture = CultureInfo.GetCultureInfo(preferedLanguageCode);
            // Reading CurrentCulture here may itself set Translate.Culture from the device when no
            // preference was stored. For example, a device culture of "de-DE" becomes "de", which
            // is not listed, so the culture is replaced by "en".
            if (!(_supportedLanguages.Contains(CurrentCulture.TwoLetterISOLanguageName)))
                Translate.Culture = SupportedCultures.First();

            AppcenterAnalytics.TrackAndLogEvent("Other_", "App's Culture", Translate.Culture.EnglishName);
        }

        internal static void SaveCulture(CultureInfo culture)
        {
            // Only the two-letter code is kept, so a culture such as "fr-CA" is stored and later
            // reloaded as "fr".
            Preferences.Set(_preferenceLangKey, culture.TwoLetterISOLanguageName);
            LoadAppropriateCulture();
        }
    }
}
