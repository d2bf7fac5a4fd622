using System.IO;
using UnityEngine;
using NGettext;
using Assets.Core.LocalizationService.Services.Interfaces;

namespace Assets.Core.LocalizationService.Services {
    /// <summary>
    /// Translates through the Turkish gettext catalog (Resources/tr.mo). It holds only the texts
    /// the code asks for by key; every other text comes back as written (in Turkish), formatted
    /// with its arguments, and the plural form is picked by n.
    /// </summary>
    internal class Service : ILocalizationService {

        private Catalog _catalog = new Catalog(new MemoryStream(Resources.Load<TextAsset>("tr.mo").bytes));

        public Service() {}

        public string _(string text, params object[] args) {
            return _catalog.GetString(text, args);
        }

        public string _n(string singular, string plural, int n, params object[] args) {
            return _catalog.GetPluralString(singular, plural, n, args);
        }

        /// <summary>
        /// The language the texts are written in, the only one there is.
        /// </summary>
        public SystemLanguage GetCurrentLanguage() {
            return SystemLanguage.Turkish;
        }
    }
}
