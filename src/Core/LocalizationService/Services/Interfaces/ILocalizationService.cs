using UnityEngine;

namespace Assets.Core.LocalizationService.Services.Interfaces
{
    internal interface ILocalizationService
    {
        /// <summary>
        /// Texts are gettext message ids; the arguments fill their {0}, {1}, ... placeholders.
        /// </summary>
        string _(string text, params object[] args);
        string _n(string singular, string plural, int n, params object[] args);
        SystemLanguage GetCurrentLanguage();
    }
}
